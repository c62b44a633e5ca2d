namespace ACCTV.Library.Custom;

/// <summary>
/// The features a valid key unlocks, as the licence server answers them
/// </summary>
public enum Features
{
    /// <summary>
    /// Only member and value 0, so it is also the default.
    /// </summary>
    None
}
