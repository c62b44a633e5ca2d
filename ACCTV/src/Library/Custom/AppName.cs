namespace ACCTV.Library.Custom;

/// <summary>
/// The app an activation key is for
/// </summary>
public enum AppName
{
    /// <summary>
    /// Only member, so it is also the default value.
    /// </summary>
    ACCTV
}
