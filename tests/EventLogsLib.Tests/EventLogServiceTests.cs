/*
 * Tests EventLogService against a private Mono event log. Each test points MONO_EVENTLOG_TYPE at a
 * fresh temp folder, registers the two sources, and writes entries. It then builds the service
 * with a start time and the app name, and collects what the service reports within 2.5 seconds. An
 * "Application Error" entry for the app is reported with its ".NET Runtime" entry when one exists.
 * Other apps' entries, non-error entries and entries before the start time are not reported.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using EventLogsLib;
using Xunit;

namespace EventLogsLib.Tests;

// Mono keeps the Application log in files under the folder MONO_EVENTLOG_TYPE names.
public class EventLogServiceTests
{
    private const string AppName = "RaceTool.exe";

    private static void UseOwnEventLog()
    {
        var folder = Path.Combine(Path.GetTempPath(), "eventlog-" + Path.GetRandomFileName());
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
        // The sources are only registered if they do not exist yet, so a second test run does not
        // create them twice.
        foreach (var source in new[] { "Application Error", ".NET Runtime" })
            if (!EventLog.SourceExists(source))
                EventLog.CreateEventSource(source, "Application");
    }

    private static void Write(string source, string message, EventLogEntryType type = EventLogEntryType.Error) =>
        EventLog.WriteEntry(source, message, type);

    private static List<LogData> Run(DateTime lastLog)
    {
        var found = new List<LogData>();
        var errors = new List<Exception>();
        // The service reports on its own after construction, so the test only waits and then
        // checks that no errors were passed to the error callback.
        _ = new EventLogService(lastLog, AppName, found.Add, errors.Add);
        Thread.Sleep(2500);
        Assert.Empty(errors);
        return found;
    }

    [Fact]
    public void CrashOfTheAppIsReportedWithBothMessages()
    {
        UseOwnEventLog();
        Write("Application Error", $"Faulting application name: {AppName}");
        Write(".NET Runtime", $"Application: {AppName} Exception: NullReferenceException");

        var found = Run(DateTime.Now.AddSeconds(-30));

        var log = Assert.Single(found);
        Assert.Equal($"Faulting application name: {AppName}", log.ApplicationError.Message);
        Assert.Equal($"Application: {AppName} Exception: NullReferenceException", log.RuntimeError.Message);
        // Entries[0] is the first entry written, the Application Error, whose time the report must
        // carry.
        Assert.Equal(new EventLog("Application").Entries[0].TimeGenerated, log.ApplicationError.Date);
    }

    [Fact]
    public void ApplicationErrorAloneIsReportedWithAnEmptyRuntimeError()
    {
        UseOwnEventLog();
        Write("Application Error", $"Faulting application name: {AppName}");

        var log = Assert.Single(Run(DateTime.Now.AddSeconds(-30)));

        Assert.True(log.ApplicationError.HasError);
        Assert.False(log.RuntimeError.HasError);
        Assert.Equal("", log.RuntimeError.Message);
    }

    [Fact]
    public void OtherAppsNonErrorsAndOldEntriesAreNotReported()
    {
        UseOwnEventLog();
        Write("Application Error", "Faulting application name: Other.exe");
        Write(".NET Runtime", "Application: Other.exe");
        // Only the Error entry type counts, so this Warning is ignored even though it names the
        // app.
        Write("Application Error", $"Faulting application name: {AppName}", EventLogEntryType.Warning);
        Assert.Empty(Run(DateTime.Now.AddSeconds(-30)));

        Write("Application Error", $"Faulting application name: {AppName}");
        // With the start time set to now, the Error entry written just before is older and is left
        // out.
        Assert.Empty(Run(DateTime.Now));
    }
}
