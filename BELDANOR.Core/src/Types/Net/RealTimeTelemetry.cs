/*
 * Read-only value struct holding throttle, brake, steering, gear and speed; unlike the messages
 * here it has no wire format.
 */
namespace BELDANOR.Core.Types.Net;

public struct RealTimeTelemetry
{
    public readonly float Throttle { get; }
    public readonly float Brake { get; }
    public readonly float Steering { get; }
    public readonly int Gear { get; }
    public readonly float Speed { get; }
}
