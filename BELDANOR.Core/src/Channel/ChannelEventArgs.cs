namespace BELDANOR.Core.Channel;

/// <summary>
/// Heartbeat echoes are consumed by ChannelTcp and never arrive here.
/// </summary>
public class OnMessageReceivedEventArgs : EventArgs
{
    /// <summary>
    /// The message bytes, type byte first
    /// </summary>
    public required byte[] Message { get; init; }
}

public class OnHeartBeatEventArgs : EventArgs
{
    /// <summary>
    /// Round trip of a heartbeat in milliseconds
    /// </summary>
    public long Ping { get; init; }
}

public class OnDisconnectEventArgs : EventArgs
{
    /// <summary>
    /// ChannelTcp always passes a reason here.
    /// </summary>
    public string? Message { get; init; }
}
