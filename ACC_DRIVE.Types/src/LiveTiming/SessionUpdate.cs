/*
 * An immutable value that holds one session's type, phase, air and track temperatures and grip
 * level under a hash.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public readonly record struct SessionUpdate : IHash
{
    public SessionUpdate(string hash, string sessionType, int airTemp, int trackTemp, string gripLevel, string sessionPhase)
    {
        Hash = hash;
        SessionType = sessionType;
        AirTemp = airTemp;
        TrackTemp = trackTemp;
        GripLevel = gripLevel;
        SessionPhase = sessionPhase;
    }

    /// <summary>
    /// The six-argument constructor sets every property, so these defaults never survive it.
    /// default(SessionUpdate) leaves the strings null and the temperatures zero.
    /// </summary>
    public string Hash { get; init; } = "NoHashData";
    public string SessionType { get; init; } = "NoSessionData";
    public string SessionPhase { get; init; } = "NoSessionData";
    public int AirTemp { get; init; } = 0;
    public int TrackTemp { get; init; } = 0;
    public string GripLevel { get; init; } = "NoGripData";
}
