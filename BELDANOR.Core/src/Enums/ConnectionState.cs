/*
 * Names the four connection states; Connecting is the default value.
 */
namespace BELDANOR.Core.Enums
{
    public enum ConnectionState
    {
        Connecting,
        Connected,
        Disconnected,
        Error
    }
}
