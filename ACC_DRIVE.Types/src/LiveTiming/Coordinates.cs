/*
 * Immutable X/Y position of one car, identified by CarIndex.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public readonly struct Coordinates : ICarIndex
{
    public ushort CarIndex { get; init; }
    public float X { get; init; }
    public float Y { get; init; }
}
