/*
 * Holds the UDP listener port and two passwords for the broadcast API, read and written through
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace BELDANOR.Core.Types;

public record BroadcastApiConfig {
    /// <summary>
    /// The JSON key is spelled differently from the property name, so the attribute alone decides
    /// which key maps here.
    /// </summary>
    [JsonProperty("updListenerPort")] public int UdpListenerPort { get; init; }
    [JsonProperty("connectionPassword")] public string ConnectionPassword { get; init; }
    [JsonProperty("commandPassword")] public string CommandPassword { get; init; }

    public BroadcastApiConfig(int port, string psw, string cmdPsw) {
        UdpListenerPort = port;
        ConnectionPassword = psw;
        CommandPassword = cmdPsw;
    }
}
