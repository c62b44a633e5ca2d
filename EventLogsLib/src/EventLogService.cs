/*
 * Searches the Windows Application event log once, about a second after construction, for error
 * entries whose message contains the given application name, and passes the newest one to a
 * callback. The constructor starts a one-shot timer whose handler, FindNewLog, calls GetLastLog.
 * GetLastLog pairs the latest "Application Error" entry with a ".NET Runtime" entry logged within
 * a second of it. It returns the pair only if it is more than a second newer than the reference
 * time.
 */
using Serilog;
using System.Diagnostics;
using System.Timers;

namespace EventLogsLib;

public class EventLogService
{
    public readonly Action<LogData> _newLog;
    public readonly Action<Exception> _error;

    private readonly String _appName;
    /// <summary>
    /// Reference time: only an application error more than one second later is reported. This class
    /// sets it once and never changes it.
    /// </summary>
    private readonly DateTime _lastLog;

    private readonly System.Timers.Timer _timer;
    public EventLogService(DateTime lastLog, String appName, Action<LogData> newLog, Action<Exception> error)
    {
        Log.Information("Creating EventLogService");
        _appName = appName;
        _newLog = newLog;
        _error = error;
        _lastLog = lastLog;

        _timer = new System.Timers.Timer(1000);
        // With AutoReset false, Elapsed is raised a single time, so each instance searches the log
        // once.
        _timer.AutoReset = false;
        _timer.Elapsed += FindNewLog;
        _timer.Start();
    }

    /// <summary>
    ///  Finds New Log Event, if found, calls the callback
    /// </summary>
    private void FindNewLog(object sender, ElapsedEventArgs e)
    {
        Log.Information("Trying to fetch EventLogs");
        var newLog = GetLastLog(_lastLog, _appName);
        if (newLog != null && newLog.ApplicationError.HasError)
        {
            _newLog?.Invoke(newLog);
        }
        else Log.Information("No new EventLogs Event LastLog: " + _lastLog);
    }

    /// <summary>
    /// Finds the last Application Error Event
    /// </summary>
    private LogData GetLastLog(DateTime lastLog, String appName)
    {
        try
        {
            String runtimeSource = ".NET Runtime";
            String applicationErrorSource = "Application Error";
            
            using var applicationLogs = new EventLog("Application");
            EventLogEntryCollection logEntries = applicationLogs.Entries;
            int count = logEntries.Count;

            LogData logData = null;
            bool isRuntimeEntry = false,isApplicationEntry=false;
            bool isError = false;
            
            var entriesList = new List<EventLogEntry>();
            
            //Matching Entries
            try
            {
                for (int i = 0; i < count; i++)
                {
                    EventLogEntry logEntry = logEntries[i];
                    String message = logEntry.Message;
                    String source = logEntry.Source;
                    isRuntimeEntry = source == runtimeSource;
                    isApplicationEntry = source == applicationErrorSource;
                    bool isSameApp = message.Contains(appName);
                    isError = logEntry.EntryType == EventLogEntryType.Error;
                    // Kept entries stay in the collection's index order, so LastOrDefault below
                    // picks the highest-indexed match.
                    bool isEntryPossiblyErrorLog = isSameApp && (isRuntimeEntry || isApplicationEntry) &&
                                                   isError;
                    
                    if (isEntryPossiblyErrorLog)
                    {
                        entriesList.Add(logEntry);
                    }
                }
            }
            catch (ArgumentException e)
            {
                // A null appName makes Contains throw ArgumentNullException, which is caught here
                // and gives null without reaching the error callback.
                return null;
            }

            if (entriesList.Count == 0) return null;

            var lastApplicationEntry = entriesList.LastOrDefault(x => x.Source == applicationErrorSource);
            // Calling IsSameDate in both orders limits the gap to one second either way. Runtime
            // at 10:00:00.5 and application at 10:00:01.2 differ by 0.7 s and match, while a 1.5 s
            // gap fails one check.
            var lastRuntimeEntry = entriesList.LastOrDefault(x => x.Source == runtimeSource&& lastApplicationEntry != null&&IsSameDate(x.TimeGenerated,lastApplicationEntry.TimeGenerated)&&IsSameDate(lastApplicationEntry.TimeGenerated,x.TimeGenerated));
            
            
            //Building Object
            if (lastApplicationEntry != null && lastRuntimeEntry != null)
            {
                string applicationError = lastApplicationEntry.Message;
                string runtimeError = lastRuntimeEntry.Message;
            
                Error app = new(lastApplicationEntry.TimeGenerated,applicationError);
                Error runtime = new(lastRuntimeEntry.TimeGenerated,runtimeError);

                logData = new LogData(app, runtime);
            }
            else if (lastApplicationEntry != null && lastRuntimeEntry == null)
            {
                string applicationError = lastApplicationEntry.Message;
            
                Error applicationErrors = new (lastApplicationEntry.TimeGenerated,applicationError);
                logData = new LogData(applicationErrors,new Error());
            }
            else
            {
                logData = new LogData(new Error(),new Error());
            }

            //Checking logdata is an older log event ( -1 second)
            if (IsSameDate(lastLog, logData.ApplicationError.Date))
            {
                // Any application date at most one second after lastLog counts as already seen,
                // including earlier dates. With lastLog 10:00:00, a date of 10:00:00.8 gives null
                // and 10:00:05 is returned.
                return null;
            }
            
            Log.Information(
                $"Found New Log Event Date: {logData.ApplicationError.Date} AplicationError: {logData.ApplicationError.Message} RuntimeError: {logData.RuntimeError.Message}");
            return logData;
        }
        catch (Exception  e)
        {
            // The exception goes to the error callback, if one is set, and the null result makes
            // FindNewLog log that there is no new event.
            _error?.Invoke(e);
            return null;
        }
    }

    /// <summary>
    /// True when newDate is at most one second after lastDate, and also whenever newDate is
    /// earlier, because the difference is then negative.
    /// </summary>
    private static bool IsSameDate(DateTime lastDate, DateTime newDate)=> (newDate - lastDate) <= TimeSpan.FromSeconds(1);
}
