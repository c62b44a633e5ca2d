/*
 * Declares a generic wrapper that pairs a Hash with a list of items, and a car entry whose
 * identity fields are init-only while Position and CupPosition stay settable after creation.
 */
using System.Collections.Generic;
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public struct BaseUpdate<T>: IHash
{
    public required string Hash { get; init; }
    public required List<T> Data { get; set; }
}

public sealed class CarInfo : IHash, ICarIndex
{
    public required string Hash { get; init; }
    public ushort CarIndex { get; init; }
    public int CarNumber { get; init; }
    /// <summary>
    /// null! only silences nullable warnings; if a creator omits these, they hold null.
    /// </summary>
    public string CarClass { get; init; } = null!;
    public List<string> Drivers { get; init; } = null!;
    public string Manufacturer { get; init; } = null!;
    public int Position { get; set; }
    public int CupPosition { get; set; }
}
