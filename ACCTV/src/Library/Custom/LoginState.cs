/*
 * User-facing texts for login outcomes, OK plus six failures. They are static readonly rather than
 * const, so other assemblies read the values at runtime instead of compiled-in copies.
 */
namespace ACCTV.Library.Custom;

public static class LoginState
{
    public static readonly string OK = "OK";
    public static readonly string SteamNotRunning = "No Steam connection possible, maybe Steam is not running";
    public static readonly string KeyInvalid = "Invalid Activation Key";
    public static readonly string InvalidSteamId = "Invalid Steam ID";
    public static readonly string KeyExpired = "Activation Key expired!";
    public static readonly string KeyActivationLimitExceeded = "Activation Key reached activation limit!";
    public static readonly string KeyActivationError = "Unknown error during Activation Key check!";
}
