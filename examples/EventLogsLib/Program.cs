// Example: writes a crash of the given app into the Application log, then lets EventLogService find it.
// Run under Mono with a local event log: MONO_EVENTLOG_TYPE=local:<folder> mono EventLogsLib.Example.exe <app name>
using System.Diagnostics;
using System.Threading;
using EventLogsLib;

var appName = args.Length > 0 ? args[0] : "RaceTool.exe";
var lastLog = DateTime.Now.AddMinutes(-1);

foreach (var source in new[] { "Application Error", ".NET Runtime" })
    if (!EventLog.SourceExists(source))
        EventLog.CreateEventSource(source, "Application");
EventLog.WriteEntry("Application Error", $"Faulting application name: {appName}, faulting module: clr.dll", EventLogEntryType.Error);
EventLog.WriteEntry(".NET Runtime", $"Application: {appName}\nDescription: The process was terminated due to an unhandled exception.", EventLogEntryType.Error);

using var done = new ManualResetEventSlim();
_ = new EventLogService(lastLog, appName, log =>
{
    Console.WriteLine($"Crash at {log.ApplicationError.Date}");
    Console.WriteLine($"Application error: {log.ApplicationError.Message}");
    Console.WriteLine($"Runtime error: {log.RuntimeError.Message}");
    done.Set();
}, e =>
{
    Console.WriteLine($"Error: {e.Message}");
    done.Set();
});

if (!done.Wait(TimeSpan.FromSeconds(5)))
    Console.WriteLine("No new crash found");
