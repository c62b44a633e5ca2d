namespace ACCTV.Library.Custom;

/// <summary>
/// What an activation key is bound to
/// </summary>
public enum ValidationMode
{
    /// <summary>
    /// Machine is 0 and so the default mode.
    /// </summary>
    Machine,
    Steam
}
