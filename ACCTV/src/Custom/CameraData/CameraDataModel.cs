/*
 * Keeps twelve camera checkboxes and, whenever exactly four are ticked, rebuilds a camera
 * definition file from a JSON resource embedded in the entry assembly and writes it to a fixed
 * cameraDev.json path under the user's Documents folder. Each checkbox setter stores its value and
 * then calls UpdateCameraDevFile. That method checks the tick count, reloads the embedded data,
 * strips the unticked cameras by index from every car, and serializes the result. CameraDev,
 * CarData, Position and Rotation are the JSON shapes used for both the read and the write.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using ACCTV.Helper;

namespace ACCTV.Custom.CameraData;

public class CameraDataViewModel : KSObservableObject
{
    /// <summary>
    /// Camera index 0. Like every checkbox below, the setter stores the new value before
    /// UpdateCameraDevFile runs, because the update reads all twelve flags.
    /// </summary>
    public bool OnboardCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    /// <summary>
    /// Declaration order does not follow index order: rear wing is index 3, front splitter 2 and
    /// rear splitter 1.
    /// </summary>
    public bool RearWingCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool FrontSplitterCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool RearSplitterCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool FrontLeftWheelCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool FrontRightWheelCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool SroWingCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool StartingGridLowCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool StartingGridHighCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool StartingGridLlfmCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool StartingGridHlfmCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    public bool DashCameraChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateCameraDevFile();
        }
    }

    /// <summary>
    /// Working copy of the camera data. Each update replaces it with a fresh read of the embedded
    /// resource before removing anything, so removals never accumulate across checkbox changes.
    /// </summary>
    private CameraDev DeployedCameraDev { get => Get<CameraDev>(); set => Set(value); }

    public CameraDataViewModel()
    {
        SetDefaultCameras();
    }

    /// <summary>
    /// Looks up the resource as the entry assembly name plus .cameraDev.json, with spaces turned
    /// into underscores; for example, an assembly named My App gives My_App.cameraDev.json. A
    /// missing resource or any read or parse failure yields an empty CameraDev, so later edits loop
    /// over no cars.
    /// </summary>
    private static CameraDev ReadInternalCameraDevFile()
    {
        var assembly = System.Reflection.Assembly.GetEntryAssembly();
        string resourceName = (assembly.GetName().Name + ".cameraDev.json").Replace(" ", "_");


        try
        {
            using var stream = assembly.GetManifestResourceStream(resourceName);

            if (stream == null)
                return new CameraDev();

            using var reader = new StreamReader(stream, System.Text.Encoding.UTF8);

            return JsonSerializer.Deserialize<CameraDev>(reader.ReadToEnd())!;
        }
        catch { }

        return new CameraDev();
    }

    /// <summary>
    /// Loads the embedded data and keeps only the first four entries of each car's three lists. It
    /// then ticks the checkboxes for indices 0 to 3, and each of those setters runs the update
    /// path.
    /// </summary>
    private void SetDefaultCameras()
    {
        DeployedCameraDev = ReadInternalCameraDevFile();

        foreach (var (carId, car) in DeployedCameraDev.MapCarCameraData)
        {
            // Removing from the top down keeps lower indices stable: a list of 12 entries loses
            // indices 11 through 4 and keeps 0 to 3, while a list of 4 or fewer is left alone.
            for (int i = car.Positions.Count - 1; i >= 4; i--)
            {
                car.Positions.RemoveAt(i);
            }

            for (int i = car.Rotations.Count - 1; i >= 4; i--)
            {
                car.Rotations.RemoveAt(i);
            }

            for (int i = car.FOVs.Count - 1; i >= 4; i--)
            {
                car.FOVs.RemoveAt(i);
            }
        }

        OnboardCameraChecked = true;
        RearWingCameraChecked = true;
        FrontSplitterCameraChecked = true;
        RearSplitterCameraChecked = true;
    }

    /// <summary>
    /// Returns at once unless exactly four cameras are ticked. Otherwise it starts from a fresh
    /// copy of the embedded data, deletes each unticked camera's index and writes the file; any
    /// exception skips the write.
    /// </summary>
    private void UpdateCameraDevFile()
    {
        if (!ValidateChecks())
            return;

        try
        {
            DeployedCameraDev = ReadInternalCameraDevFile();
            // Indices are removed from highest to lowest so that each removal leaves lower indices
            // in place. With cameras 3 and 1 unticked, removing 3 first keeps camera 1 at index 1,
            // whereas removing 1 first would shift the old index 3 down to 2.
            if (!DashCameraChecked)
                RemoveNotSelectedCams(11);
            if (!StartingGridHlfmCameraChecked)
                RemoveNotSelectedCams(10);
            if (!StartingGridLlfmCameraChecked)
                RemoveNotSelectedCams(9);
            if (!StartingGridHighCameraChecked)
                RemoveNotSelectedCams(8);
            if (!StartingGridLowCameraChecked)
                RemoveNotSelectedCams(7);
            if (!SroWingCameraChecked)
                RemoveNotSelectedCams(6);
            if (!FrontRightWheelCameraChecked)
                RemoveNotSelectedCams(5);
            if (!FrontLeftWheelCameraChecked)
                RemoveNotSelectedCams(4);
            if (!RearWingCameraChecked)
                RemoveNotSelectedCams(3);
            if (!FrontSplitterCameraChecked)
                RemoveNotSelectedCams(2);
            if (!RearSplitterCameraChecked)
                RemoveNotSelectedCams(1);
            if (!OnboardCameraChecked)
                RemoveNotSelectedCams(0);

            // We made it till the end without exceptions, safe to write the file
            WriteUpdatedCameraDevFile();
        }
        catch { }
    }

    /// <summary>
    /// Serializes with default options, so the JsonPropertyName attributes give the field names,
    /// and overwrites the file as UTF-8. Any failure, such as the Config folder not existing, is
    /// swallowed.
    /// </summary>
    private void WriteUpdatedCameraDevFile()
    {
        string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Assetto Corsa Competizione\\Config\\cameraDev.json");

        try
        {
            string jsonString = JsonSerializer.Serialize(DeployedCameraDev);
            File.WriteAllText(filePath, jsonString, System.Text.Encoding.UTF8);
        }
        catch { }
    }

    /// <summary>
    /// Only a count of exactly four passes, so ticking a fifth camera or unticking one leaves the
    /// file as it was last written.
    /// </summary>
    private bool ValidateChecks()
    {
        int countChecked = 0;
        if (OnboardCameraChecked)
            countChecked++;
        if (RearWingCameraChecked)
            countChecked++;
        if (FrontSplitterCameraChecked)
            countChecked++;
        if (RearSplitterCameraChecked)
            countChecked++;
        if (FrontLeftWheelCameraChecked)
            countChecked++;
        if (FrontRightWheelCameraChecked)
            countChecked++;
        if (SroWingCameraChecked)
            countChecked++;
        if (StartingGridLowCameraChecked)
            countChecked++;
        if (StartingGridHighCameraChecked)
            countChecked++;
        if (StartingGridLlfmCameraChecked)
            countChecked++;
        if (StartingGridHlfmCameraChecked)
            countChecked++;
        if (DashCameraChecked)
            countChecked++;

        return countChecked == 4;
    }

    /// <summary>
    /// Deletes entry index from every car's positions, rotations and FOVs. These are parallel lists
    /// in which entry i of each list describes one camera. The count checks skip lists too short to
    /// have that index.
    /// </summary>
    private void RemoveNotSelectedCams(int index)
    {
        foreach (var (carId, car) in DeployedCameraDev.MapCarCameraData)
        {
            // Remove specific camera
            if (car.Positions.Count > index) car.Positions.RemoveAt(index);
            if (car.Rotations.Count > index) car.Rotations.RemoveAt(index);
            if (car.FOVs.Count > index) car.FOVs.RemoveAt(index);
        }
    }
}

/// <summary>
/// Root of the camera JSON, keyed by car. It starts as an empty map, so a default instance
/// serializes with no cars.
/// </summary>
public class CameraDev
{
    [JsonPropertyName("mapCarCameraData")]
    public Dictionary<string, CarData> MapCarCameraData { get; set; }=new();
}

public class CarData
{
    [JsonPropertyName("positions")]
    public List<Position> Positions { get; set; } = null!;
    
    [JsonPropertyName("rotations")]
    public List<Rotation> Rotations { get; set; } = null!;

    [JsonPropertyName("fOVs")]
    public List<int> FOVs { get; set; } = null!;
}

public class Position
{
    [JsonPropertyName("x")]
    public double X { get; set; }

    [JsonPropertyName("y")]
    public double Y { get; set; }

    [JsonPropertyName("z")]
    public double Z { get; set; }
}

/// <summary>
/// Roll is an int while Pitch and Yaw are doubles, so a fractional roll value makes deserialization
/// fail, and the reader then falls back to an empty CameraDev.
/// </summary>
public class Rotation
{
    [JsonPropertyName("pitch")]
    public double Pitch { get; set; }

    [JsonPropertyName("yaw")]
    public double Yaw { get; set; }

    [JsonPropertyName("roll")]
    public int Roll { get; set; }
}
