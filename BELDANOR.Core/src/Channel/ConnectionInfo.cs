namespace BELDANOR.Core.Channel;

/// <summary>
/// Where and as whom a client logs in to the team relay server
/// </summary>
public struct ConnectionInfo
{
    /// <summary>
    /// A default value has null strings and a port of zero.
    /// </summary>
    public string Address { get; init; }
    public int Port { get; init; }
    public string Username { get; init; }
    public string Password { get; init; }
}
