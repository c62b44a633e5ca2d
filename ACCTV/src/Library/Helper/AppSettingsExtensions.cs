/*
 * Stores an activation key as a hidden .login file in a per-app folder under the user's local
 * application data, and reads it back. Both public methods swallow every exception: saving fails
 * silently, and loading returns a GUID string or an empty string. Loading can first move the file
 * over from a folder under an older app name.
 */
using System;
using System.IO;

namespace ACCTV.Library.Helper;

public static class AppSettingsExtensions
{
    public static void SaveLoginFile(this Guid key, string appName)
    {
        var filePath = GetLoginFilePath(appName);

        try
        {
            WriteLoginFile(filePath, key.ToString());
            File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.Hidden);
        }
        catch { }
    }

    private static void WriteLoginFile(string path, string key)
    {
        using FileStream openStream = new(path, FileMode.OpenOrCreate);
        using StreamWriter hiddenStream = new(openStream);
        hiddenStream.WriteLine(key);
    }

    public static string LoadLoginFile(string appName, string oldAppName = null)
    {
        try
        {
            var filePath = GetLoginFilePath(appName);
            // With no file at the new location, the file under the old app name is moved over and
            // its folder deleted; if that file is missing, Move throws and the catch returns
            // empty.
            if (!File.Exists(filePath) && oldAppName != null)
            {
                UpgradeLoginFileFolder(oldAppName, filePath);
            }
            // The value is re-formatted through Guid, so callers get the canonical lowercase
            // hyphenated form.
            return File.Exists(filePath) && Guid.TryParse(File.ReadAllText(filePath), out var guid) ? guid.ToString() : string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    private static void UpgradeLoginFileFolder(string oldAppName, string filePath)
    {
        File.Move(GetLoginFilePath(oldAppName), filePath);
        Directory.Delete(GetAccTvDirectory(oldAppName));
    }

    private static string GetLoginFilePath(string appName) =>
        Path.Combine(GetAccTvDirectory(appName), ".login");

    /// <summary>
    /// Creates the folder on demand, so merely building a path also makes sure the directory
    /// exists.
    /// </summary>
    private static string GetAccTvDirectory(string appName)
    {
        var directory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            appName);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        return directory;
    }
}
