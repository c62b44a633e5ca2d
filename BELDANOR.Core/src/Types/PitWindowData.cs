/*
 * Wraps the pit window length as an immutable value.
 */
namespace BELDANOR.Core.Types;

public readonly record struct PitWindowData {
    public long Length { get; init; }

    public PitWindowData(long length) {
        Length = length;
    }
}
