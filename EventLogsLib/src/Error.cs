namespace EventLogsLib;

/// <summary>
/// One event-log entry's time and message; new Error() is no error
/// </summary>
public class Error
{
    public DateTime Date { get; }
    public String Message { get; }
    public bool HasError { get; }

    /// <summary>
    /// HasError stays false and Date keeps its default value.
    /// </summary>
    public Error()
    {
        Message = String.Empty;
    }

    public Error(DateTime date, String message)
    {
        Date = date;
        Message = message;
        HasError = true;
    }
}
