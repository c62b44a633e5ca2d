namespace EventLogsLib;

/// <summary>
/// The application error of a crash and the runtime error logged with it
/// </summary>
public class LogData
{
    /// <summary>
    /// Get-only properties: both errors are set once here and never change.
    /// </summary>
    public Error ApplicationError { get; }
    public Error RuntimeError { get; }

    public LogData(Error applicationError, Error runtimeError)
    {
        ApplicationError = applicationError;
        RuntimeError = runtimeError;
    }
}
