// Stand-in for ACC's broadcasting interface (the game's UDP broadcast API), which needs the running game.
// BroadcastingClient is the client side that BroadcastApiService connects; BroadcastingGame is the game side,
// with which an example or a test publishes what the game would send to the clients connected to its port.
using ACCTV.Network.Structs;

namespace AccBroadcasting;

public sealed class BroadcastingClient
{
    public int Port { get; }
    public string ConnectionPassword { get; }

    public event Action<RealtimeUpdate>? RealtimeUpdate;
    public event Action<RealtimeCarUpdate>? RealtimeCarUpdate;
    public event Action<CarInfo>? EntryListCar;
    public event Action<TrackData>? TrackData;
    public event Action? Disconnected;

    public BroadcastingClient(int port, string connectionPassword)
    {
        Port = port;
        ConnectionPassword = connectionPassword;
    }

    public void Connect() => BroadcastingGame.Connect(this);

    internal void Receive(object message)
    {
        switch (message)
        {
            case RealtimeUpdate update:
                RealtimeUpdate?.Invoke(update);
                break;
            case RealtimeCarUpdate carUpdate:
                RealtimeCarUpdate?.Invoke(carUpdate);
                break;
            case CarInfo car:
                EntryListCar?.Invoke(car);
                break;
            case TrackData track:
                TrackData?.Invoke(track);
                break;
        }
    }

    internal void Disconnect() => Disconnected?.Invoke();
}

public sealed class BroadcastingGame
{
    private static readonly List<BroadcastingClient> Clients = new();

    private readonly int port;
    private readonly string connectionPassword;

    public BroadcastingGame(int port, string connectionPassword)
    {
        this.port = port;
        this.connectionPassword = connectionPassword;
    }

    internal static void Connect(BroadcastingClient client)
    {
        lock (Clients) Clients.Add(client);
    }

    private BroadcastingClient[] ConnectedClients()
    {
        lock (Clients) return Clients.Where(c => c.Port == port && c.ConnectionPassword == connectionPassword).ToArray();
    }

    public void Publish(RealtimeUpdate update) => Send(update);
    public void Publish(RealtimeCarUpdate update) => Send(update);
    public void Publish(CarInfo car) => Send(car);
    public void Publish(TrackData track) => Send(track);

    private void Send(object message)
    {
        foreach (var client in ConnectedClients())
            client.Receive(message);
    }

    /// <summary>
    /// The game closes: every connected client is disconnected
    /// </summary>
    public void Close()
    {
        var clients = ConnectedClients();
        lock (Clients) Clients.RemoveAll(clients.Contains);
        foreach (var client in clients)
            client.Disconnect();
    }
}
