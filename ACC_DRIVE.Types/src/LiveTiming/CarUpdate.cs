/*
 * Immutable per-car snapshot keyed by CarIndex; a null LastUpdate means no timestamp is recorded.
 */
using System;
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public readonly struct CarUpdate : ICarIndex
{
    public ushort CarIndex { get; init; }
    public int CurrentDriverIndex { get; init; }
    public GapData Gap { get; init; }
    public int Laps { get; init; }
    public string CarLocation { get; init; }
    public DateTime? LastUpdate { get; init; }
}
