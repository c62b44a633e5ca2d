/*
 * Byte-backed message kinds numbered implicitly from HeartBeat = 0 to TrackLimit = 26; inserting
 * or reordering members renumbers every later kind, and any stored or sent byte would then map to
 * a different one.
 */
namespace BELDANOR.Core.Types.Net
{
    public enum MessageType : byte
    {
        HeartBeat,

        Connection,
        ConnectionUDP,
        ConnectionUDPOK,
        Disconnection,

        Telemetry,
        RealTimeTelemetry,

        UserUpdate,
        UserInfoUpdate,

        TeamUpdate,

        Strategy,
        StrategyHistory,
        StrategyUpdate,

        ConnectionReply,

        ServerRequest,
        ServerRequestInfo,
        ServerInfo,
        ServerInfoFail,
        CloseServer,
        TelemetryStatus,
        StrategySelectedDriverID,
        SessionUpdate,
        ResetTeamInfo,
        LiveStrategy,
        WeatherInfo,
        Incidents,
        TrackLimit
    }
}
