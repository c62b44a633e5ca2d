namespace ACCTV.Datatypes;

/// <summary>
/// Time stays default(DateTime) until some code sets it, and it is shared app-wide.
/// </summary>
public static class Globals
{
    /// <summary>
    /// The app's clock
    /// </summary>
    public static DateTime Time { get; set; }
}
