namespace ACCTV.Library.Custom;

/// <summary>
/// State of an activation key, as the licence server answers it
/// </summary>
public enum KeyState
{
    /// <summary>
    /// Error is 0, so a default KeyState reads as Error, never as Valid.
    /// </summary>
    Error,
    Valid,
    Expired,
    ActivationLimitReached,
    NotActivated
}
