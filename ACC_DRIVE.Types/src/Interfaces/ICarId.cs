/*
 * Exposes an integer Id that can only be set during object initialization.
 */
namespace ACC_DRIVE.Types.Interfaces
{
    public interface ICarId
    {
        int Id { init; get; }
    }
}
