using Newtonsoft.Json;
using Serilog;

namespace BELDANOR.Core.Helpers;

public static class Json
{
    /// <summary>
    /// Reads a JSON file; a relative path is taken from the application's folder.
    /// Returns null when the file is missing or cannot be read.
    /// </summary>
    public static T? Load<T>(string path) where T : class
    {
        // Path.Combine returns path itself when path is absolute.
        var fullPath = Path.Combine(AppContext.BaseDirectory, path);
        try
        {
            // A file holding only JSON null also yields null.
            return File.Exists(fullPath) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(fullPath)) : null;
        }
        catch (Exception e)
        {
            Log.Error(e, "Could not read {Path}", fullPath);
            return null;
        }
    }
}
