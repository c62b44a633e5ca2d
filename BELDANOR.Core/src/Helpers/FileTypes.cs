namespace BELDANOR.Core.Helpers;

/// <summary>
/// File-name endings of the track-edge point files
/// </summary>
public static class FileTypes
{
    /// <summary>
    /// Each ending starts with an underscore and ends in .json.
    /// </summary>
    public const string TrackPointsLeft = "_left.json";
    public const string TrackPointsRight = "_right.json";
    public const string TrackPointsCenter = "_center.json";
}
