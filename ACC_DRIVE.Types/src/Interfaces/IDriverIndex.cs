/*
 * Exposes an unsigned 16-bit current driver index that can only be set at initialization.
 */
namespace ACC_DRIVE.Types.Interfaces
{
    public interface IDriverIndex
    {
        ushort CurrentDriverIndex { get; init; }
    }
}
