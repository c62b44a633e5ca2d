/*
 * Pairs a regex match with the log type it was matched as.
 */
using System.Text.RegularExpressions;
using BELDANOR.Core.Enums;

namespace BELDANOR.Core.Types;

public record KunosLogMatch {
    /// <summary>
    /// May be null, so callers must handle a match without a type.
    /// </summary>
    public KunosLogType? Type { get; }
    public Match Match { get; }

    public KunosLogMatch(KunosLogType? type, Match match) {
        Match = match;
        Type = type;
    }
}
