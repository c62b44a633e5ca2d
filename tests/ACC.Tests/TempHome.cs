namespace ACC.Tests;

/// <summary>
/// Points HOME at a new temporary folder with the given sub-folders; .NET gives "" for a special folder that does not exist.
/// Tests that use it share the collection "Home", so that they do not run side by side. Dispose deletes the folder.
/// </summary>
public sealed class TempHome : IDisposable
{
    public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "home-" + System.IO.Path.GetRandomFileName());

    public TempHome(params string[] folders)
    {
        Environment.SetEnvironmentVariable("HOME", Path);
        foreach (var folder in folders)
            Directory.CreateDirectory(System.IO.Path.Combine(Path, folder));
    }

    public string Write(string relativePath, string content)
    {
        var file = System.IO.Path.Combine(Path, relativePath);
        // Creates missing parent folders, so relativePath may name sub-folders.
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file)!);
        File.WriteAllText(file, content);
        return file;
    }

    public void Dispose()
    {
        // Checked first because a test may already have removed the folder.
        if (Directory.Exists(Path))
            Directory.Delete(Path, true);
    }
}
