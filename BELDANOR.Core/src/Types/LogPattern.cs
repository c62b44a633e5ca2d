/*
 * Ties a log type to one or more text patterns.
 */
using BELDANOR.Core.Enums;

namespace BELDANOR.Core.Types;

public class LogPattern
{
    public KunosLogType LogType { get; init; }
    public List<string> Patterns { get; init; } = [];

    /// <summary>
    /// When patterns is null, the single pattern argument, empty by default, is added to a fresh
    /// list; otherwise the given list replaces it and is kept by reference.
    /// </summary>
    public LogPattern(KunosLogType logType, string pattern = "", List<string>? patterns = null)
    {
        LogType = logType;
        if (patterns == null)
        {
            Patterns.Add(pattern);
        }
        else
        {
            Patterns = patterns;
        }
    }
}
