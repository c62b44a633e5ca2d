/*
 * Tails ACC's log on a 250 ms timer. Each tick reads from the last byte offset and keeps only
 * complete lines, then advances the offset by their UTF-8 size and raises Match for each pattern
 * entry that matches a line. TryReadLogFile instead scans the whole file for the latest match of
 * one type. Both readers lock the pattern list, so patterns can be added at any time. IO and
 * access errors are passed to Error and do not escape.
 */
using System.Text;
using System.Text.RegularExpressions;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Types;

namespace BELDANOR.Core.Services;

/// <summary>
/// Follows ACC's log file and reports each new line that matches an added pattern
/// </summary>
public sealed class KunosLogService : IKunosLogService
{
    public event Action<KunosLogMatch>? Match;
    public event Action<Exception>? Error;

    private readonly string _path;
    private readonly List<LogPattern> _patterns = [];
    private readonly object _readLock = new();
    private readonly Timer _timer;
    /// <summary>
    /// Byte offset up to which complete lines have been handed on; only ReadNewLines moves it.
    /// </summary>
    private long _position;

    /// <param name="path">The log file, by default Documents/Assetto Corsa Competizione/Logs/log.txt</param>
    public KunosLogService(string? path = null)
    {
        _path = path ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "Assetto Corsa Competizione", "Logs", "log.txt");
        // only lines written from now on are new
        _position = File.Exists(_path) ? new FileInfo(_path).Length : 0;
        _timer = new Timer(ReadNewLines, null, TimeSpan.FromMilliseconds(250), TimeSpan.FromMilliseconds(250));
    }

    public void AddPattern(Dictionary<KunosLogType, string> patterns)
    {
        lock (_patterns)
        {
            // Each dictionary entry becomes its own LogPattern. Adding the same type twice makes
            // two entries, and a line matching both yields two matches.
            foreach (var (type, pattern) in patterns)
                _patterns.Add(new LogPattern(type, pattern));
        }
    }

    public bool TryReadLogFile(KunosLogType type, out KunosLogMatch match)
    {
        match = null!;
        try
        {
            if (!File.Exists(_path))
                return false;
            foreach (var line in ReadText(0).Split('\n'))
            {
                // Every line overwrites the previous find, so the result comes from the last line
                // in the file that matches this type.
                if (FindMatches(line.TrimEnd('\r')).LastOrDefault(m => m.Type == type) is { } found)
                    match = found;
            }
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Error?.Invoke(e);
        }
        return match is not null;
    }

    public void Dispose()
    {
        _timer.Dispose();
    }

    private void ReadNewLines(object? state)
    {
        // A tick that finds another read still running returns at once, so overlapping timer
        // callbacks never hand on the same lines twice.
        if (!Monitor.TryEnter(_readLock))
            return;
        try
        {
            if (!File.Exists(_path))
                return;
            // a shorter file is a new log
            if (new FileInfo(_path).Length < _position)
                _position = 0;
            var text = ReadText(_position);
            // a line still being written waits for the next read
            var end = text.LastIndexOf('\n');
            if (end < 0)
                return;
            // The offset counts bytes, not chars: "é\n" is two chars but three bytes, and the next
            // read starts after the third.
            _position += Encoding.UTF8.GetByteCount(text.AsSpan(0, end + 1));
            // Cutting at end drops the final newline, so Split yields no trailing empty line.
            foreach (var line in text[..end].Split('\n'))
            {
                foreach (var match in FindMatches(line.TrimEnd('\r')))
                    Match?.Invoke(match);
            }
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Error?.Invoke(e);
        }
        finally
        {
            Monitor.Exit(_readLock);
        }
    }

    private string ReadText(long from)
    {
        // ReadWrite and Delete sharing let the game keep writing, or replace, the file while it is
        // read.
        using var stream = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        stream.Position = Math.Min(from, stream.Length);
        using var reader = new StreamReader(stream, Encoding.UTF8, detectEncodingFromByteOrderMarks: false);
        return reader.ReadToEnd();
    }

    private List<KunosLogMatch> FindMatches(string line)
    {
        var matches = new List<KunosLogMatch>();
        lock (_patterns)
        {
            foreach (var logPattern in _patterns)
            {
                // A pattern entry's alternatives are tried in order and only the first success
                // counts. Regex.Match never returns null, so a null here means no alternative
                // matched.
                var match = logPattern.Patterns.Select(p => Regex.Match(line, p)).FirstOrDefault(m => m.Success);
                if (match is not null)
                    matches.Add(new KunosLogMatch(logPattern.LogType, match));
            }
        }
        return matches;
    }
}
