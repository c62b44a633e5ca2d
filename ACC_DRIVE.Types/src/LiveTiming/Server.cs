/*
 * Describes one server under a required hash; every other field is optional and fixed after
 * initialization.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public sealed class Server : IHash
{
    public required string Hash { get; init; }
    public string? Version { get; init; }
    public string? TrackName { get; init; }
    public string? SessionType { get; init; }
    public string? ServerName { get; init; }
}
