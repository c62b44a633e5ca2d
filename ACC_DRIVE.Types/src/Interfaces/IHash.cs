/*
 * Exposes a string Hash that can only be set during object initialization.
 */
namespace ACC_DRIVE.Types.Interfaces
{
    public interface IHash
    {
        string Hash { get; init; }
    }
}
