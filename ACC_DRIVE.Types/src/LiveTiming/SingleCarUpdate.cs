/*
 * Wraps data of any type T under a required hash. Data stays settable after creation.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.LiveTiming;

public record struct SingleCarUpdate<T> : IHash
{
    public required string Hash { get; init; }
    public required T Data { get; set; }
}
