/*
 * An immutable value that pairs a required hash with time-left and time-of-day strings.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public readonly record struct SessionTime : IHash
{
    public required string Hash { get; init; }
    public string TimeLeft { get; init; }
    public string TimeOfDay { get; init; }
}
