/*
 * Exposes an unsigned 16-bit car index that can only be set at initialization.
 */
namespace ACC_DRIVE.Types.Interfaces
{
    public interface ICarIndex
    {
        ushort CarIndex { get; init; }
    }
}
