/*
 * Hash and Sof must be set at creation; RaceId and Split default to zero.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public struct LFMRaceData: IHash
{
    public required string Hash { get; init; }
    public required string Sof { get; init; }
    public int RaceId { get; init; }
    public int Split { get; init; }
}
