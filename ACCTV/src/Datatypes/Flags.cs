namespace ACCTV.Datatypes;

/// <summary>
/// Flag state of a car, kept across updates
/// </summary>
public struct Flags
{
    /// <summary>
    /// Value type, so changes made to a copy never reach the stored flags.
    /// </summary>
    public bool YellowFlag;
    public bool WhiteFlag;
    public bool WhiteFlagDelayActive;
    public DateTime AboveYellowThreshold;
    public DateTime AboveWhiteThreshold;
    public DateTime WhiteFlagDelay;
}
