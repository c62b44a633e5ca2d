/*
 * Per-car timing for last lap, best lap and three sectors, each held as ValidForBest; CarIndex
 * must be set at creation.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public sealed class LapUpdate: ICarIndex
{
    public required ushort CarIndex { get; init; }
    public ValidForBest LastLap { get; init; }
    public ValidForBest BestLap { get; init; }
    public ValidForBest Sector1 { get; init; }
    public ValidForBest Sector2 { get; init; }
    public ValidForBest Sector3 { get; init; }
}
