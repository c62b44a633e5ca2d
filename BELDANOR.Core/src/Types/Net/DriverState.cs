/*
 * Driver states numbered from Spectator = 0, which is also the default.
 */
namespace BELDANOR.Core.Types.Net
{
    public enum DriverState
    {
        Spectator,
        Driver,
        Driving,
        Selected
    }
}
