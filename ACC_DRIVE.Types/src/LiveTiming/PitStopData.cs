/*
 * Counts pit stops for one car, whose index is fixed at creation.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming
{
    public sealed class PitStopData : ICarIndex
    {
        public required ushort CarIndex { get; init; }
        public int PitStops { get; set; }
    }
}
