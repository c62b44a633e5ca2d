/*
 * Declares an interface with no members; implementing it needs no code.
 */
namespace ACCTV.Network.Custom
{
    public interface ITrackDataList
    {
    }
}
