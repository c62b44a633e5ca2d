/*
 * Reads the game's broadcasting.json from the user's Documents folder and, when it loads, opens a
 * BroadcastingClient on its UDP port and password. Each of the client's five events is then raised
 * again as this service's own event. Updates that arrive while no handler is attached are dropped,
 * because every forward uses ?.Invoke.
 */
using AccBroadcasting;
using ACCTV.Network.Structs;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;
using Serilog;

namespace BELDANOR.Core.Services;

/// <summary>
/// Connects to ACC's broadcasting interface on this machine with the settings the game keeps in broadcasting.json
/// and hands on what it sends
/// </summary>
public sealed class BroadcastApiService
{
    public event Action<RealtimeUpdate>? OnRealTimeUpdate;
    public event Action<RealtimeCarUpdate>? OnRealtimeCarUpdate;
    public event Action<CarInfo>? OnCarEntryUpdate;
    public event Action<TrackData>? OnTrackData;
    public event Action? OnDisconnected;

    public BroadcastApiService()
    {
        var configPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "Assetto Corsa Competizione", "Config", "broadcasting.json");
        var config = Json.Load<BroadcastApiConfig>(configPath);
        // A null result leaves the service without a client: it logs and returns, and none of its
        // events is ever raised.
        if (config is null)
        {
            Log.Error("{Path} not found, no connection to the broadcasting interface", configPath);
            return;
        }

        var client = new BroadcastingClient(config.UdpListenerPort, config.ConnectionPassword);
        // The lambdas read the event field on every call, so handlers attached after Connect still
        // get later messages.
        client.RealtimeUpdate += update => OnRealTimeUpdate?.Invoke(update);
        client.RealtimeCarUpdate += update => OnRealtimeCarUpdate?.Invoke(update);
        client.EntryListCar += car => OnCarEntryUpdate?.Invoke(car);
        client.TrackData += track => OnTrackData?.Invoke(track);
        client.Disconnected += () => OnDisconnected?.Invoke();
        client.Connect();
    }
}
