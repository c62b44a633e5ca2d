/*
 * Runs ACCTV's home-folder code against a temporary home. It covers the onboard camera file
 * CameraDataViewModel writes, and Settings<T> being created, upgraded from old .NET settings,
 * saved and reloaded. It also covers the login file being saved, loaded and moved from an old app
 * name. The Home collection keeps these tests from running in parallel with other tests in that
 * collection.
 */
using System.Configuration;
using System.Reflection;
using System.Text.Json;
using ACCTV.Custom.CameraData;
using ACCTV.Interfaces;
using ACCTV.Library;
using ACCTV.Library.Helper;
using Xunit;

namespace ACC.Tests;

[Collection("Home")]
public class AcctvHomeTests
{
    [Fact]
    public void OnboardCamerasWrittenOnlyWithFourChosen()
    {
        using var home = new TempHome("Documents");
        var file = Path.Combine(home.Path, "Documents", "Assetto Corsa Competizione\\Config\\cameraDev.json");
        // The entry assembly is restored in finally, so a failing assert cannot leave the test
        // assembly set for later tests.
        var entry = Assembly.GetEntryAssembly();
        // the app embeds its cameraDev.json; here the test assembly does
        Assembly.SetEntryAssembly(typeof(AcctvHomeTests).Assembly);
        try
        {
            var cameras = new CameraDataViewModel();
            // Constructing the view model writes the file at once, with four camera positions at X
            // 0 to 3.
            Assert.Equal([0.0, 1, 2, 3], WrittenPositions(file));

            File.Delete(file);
            cameras.FrontLeftWheelCameraChecked = true;
            // Deleting the file first lets this show that checking the front-left wheel camera
            // wrote nothing. Unchecking the rear splitter then writes again, now with X 0, 2, 3,
            // 4.
            Assert.False(File.Exists(file));
            cameras.RearSplitterCameraChecked = false;
            Assert.Equal([0.0, 2, 3, 4], WrittenPositions(file));
        }
        finally
        {
            Assembly.SetEntryAssembly(entry);
        }
    }

    private static double[] WrittenPositions(string file)
    {
        var written = JsonSerializer.Deserialize<CameraDev>(File.ReadAllText(file))!;
        var car = Assert.Single(written.MapCarCameraData).Value;
        // Every written position must come with its own field of view.
        Assert.Equal(car.Positions.Count, car.FOVs.Count);
        return car.Positions.Select(p => p.X).ToArray();
    }

    public class AppSettings : ISettings
    {
        public string Theme { get; set; } = "dark";
        public int Volume { get; set; }

        public object? this[string propertyName]
        {
            // Looks the property up by name through reflection. An unknown name gives null from
            // GetProperty, and the call on it then throws.
            get => GetType().GetProperty(propertyName)!.GetValue(this);
            set => GetType().GetProperty(propertyName)!.SetValue(this, value);
        }
    }

    [Fact]
    public void SettingsCreatedUpgradedSavedAndReadBack()
    {
        using var home = new TempHome();
        var directory = Path.Combine(home.Path, "settings", "acctv");
        var settings = new Settings<AppSettings>(directory, "app.json");
        Assert.True(settings.Created);
        Assert.True(Directory.Exists(directory));
        Assert.True(File.Exists($"{directory}\\app.json"));
        Assert.Equal(("dark", 0), (settings.Default.Theme, settings.Default.Volume));

        var old = new SettingsPropertyValueCollection();
        old.Add(new SettingsPropertyValue(new SettingsProperty("Volume") { PropertyType = typeof(int) }) { PropertyValue = 7 });
        // Upgrade takes Volume 7 from the old collection, while Theme, absent there, stays dark,
        // as the reload below confirms.
        settings.Upgrade(old);
        Assert.Equal(7, settings.Default.Volume);
        settings.Save();
        Assert.Contains("\"Volume\": 7", File.ReadAllText($"{directory}\\app.json"));

        var again = new Settings<AppSettings>(directory, "app.json");
        // The second instance finds the saved file, so nothing is created and the stored values
        // come back.
        Assert.False(again.Created);
        Assert.Equal(("dark", 7), (again.Default.Theme, again.Default.Volume));

        // a write that fails reaches the caller
        Directory.Delete(Path.Combine(home.Path, "settings"), true);
        Assert.Throws<DirectoryNotFoundException>(settings.Save);
    }

    [Fact]
    public void LoginFileRoundTripAndUpgradeFromTheOldAppName()
    {
        using var home = new TempHome(".local/share");
        var key = Guid.NewGuid();

        Assert.Equal("", AppSettingsExtensions.LoadLoginFile("ACCTV"));
        key.SaveLoginFile("ACCTV");
        Assert.Equal(key.ToString(), AppSettingsExtensions.LoadLoginFile("ACCTV"));

        key.SaveLoginFile("OldTool");
        // Loading under the new name with the old one as fallback finds the old file. It is then
        // moved to .local/share/NewTool/.login and the old folder is removed.
        Assert.Equal(key.ToString(), AppSettingsExtensions.LoadLoginFile("NewTool", "OldTool"));
        Assert.True(File.Exists(Path.Combine(home.Path, ".local/share/NewTool/.login")));
        Assert.False(Directory.Exists(Path.Combine(home.Path, ".local/share/OldTool")));
    }
}
