// Stand-in for the team relay server that NetClient talks to; the team's server is not part of the project.
// It does a relay's work over the message types of BELDANOR.Core: a client logs in over TCP with the password,
// heartbeats are echoed, each client's UDP endpoint is kept from its ConnectionUDP, a client that sends its
// UpdateUserInfo is listed under Drivers (the others under Spectators), every client gets the users list when someone
// joins, leaves or sends UpdateUserInfo, and every other message goes on to the other logged-in clients
// (TCP to TCP, UDP to their UDP endpoints). TCP frames carry a 4-byte big-endian length before each message.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using BELDANOR.Core.Types.Net;

namespace RelayServer;

public sealed class Relay : IDisposable
{
    private sealed class User(int id, string name, TcpClient tcp)
    {
        public int Id { get; } = id;
        public string Name { get; } = name;
        public TcpClient Tcp { get; } = tcp;
        public IPEndPoint? UdpEndPoint { get; set; }
        public Driver? Driver { get; set; }
    }

    /// <summary>
    /// The TCP and UDP port the relay listens on
    /// </summary>
    public int Port { get; }

    private readonly string password;
    private readonly TcpListener tcpListener;
    private readonly UdpClient udp;
    private readonly List<User> users = [];
    private int lastUserId;

    /// <param name="port">0 takes a free port</param>
    public Relay(int port, string password)
    {
        this.password = password;
        tcpListener = new TcpListener(IPAddress.Any, port);
        tcpListener.Start();
        Port = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
        udp = new UdpClient(new IPEndPoint(IPAddress.Any, Port));
        Task.Run(AcceptClients);
        Task.Run(ReceiveDatagrams);
    }

    public void Dispose()
    {
        tcpListener.Stop();
        udp.Dispose();
        lock (users)
        {
            foreach (var user in users)
                user.Tcp.Dispose();
            users.Clear();
        }
    }

    private async Task AcceptClients()
    {
        try
        {
            while (true)
            {
                var client = await tcpListener.AcceptTcpClientAsync();
                _ = Serve(client);
            }
        }
        catch (Exception e) when (e is SocketException or ObjectDisposedException)
        {
            // stopped
        }
    }

    private async Task Serve(TcpClient client)
    {
        User? user = null;
        try
        {
            var stream = client.GetStream();
            var request = await ReadFrame(stream);
            if ((MessageType)request[0] != MessageType.Connection)
                return;
            var login = ConnectionRequest.FromNetBytes(Reader(request));
            if (login.Password != password)
            {
                SendTcp(client, Frame(new ConnectionResponse(false, "Wrong password")));
                return;
            }

            user = new User(Interlocked.Increment(ref lastUserId), login.Name, client);
            SendTcp(client, Frame(new ConnectionResponse(true, user.Id, $"Welcome {login.Name}")));
            lock (users)
                users.Add(user);
            SendUsersList();

            while (true)
            {
                var message = await ReadFrame(stream);
                switch ((MessageType)message[0])
                {
                    case MessageType.HeartBeat:
                        SendTcp(client, message);
                        break;
                    case MessageType.Disconnection:
                        return;
                    case MessageType.UserInfoUpdate:
                        lock (users)
                            user.Driver = UpdateUserInfo.FromNetBytes(Reader(message)).Driver;
                        SendUsersList();
                        break;
                    default:
                        foreach (var other in Others(user))
                            SendTcp(other.Tcp, message);
                        break;
                }
            }
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException or InvalidOperationException)
        {
            // the client is gone
        }
        finally
        {
            client.Dispose();
            if (user is not null)
            {
                lock (users)
                    users.Remove(user);
                SendUsersList();
            }
        }
    }

    private async Task ReceiveDatagrams()
    {
        while (true)
        {
            UdpReceiveResult datagram;
            try
            {
                datagram = await udp.ReceiveAsync();
            }
            catch (SocketException)
            {
                continue;
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            var message = datagram.Buffer;
            if ((MessageType)message[0] == MessageType.ConnectionUDP)
            {
                var userId = ConnectionUDP.FromNetBytes(Reader(message)).UserID;
                lock (users)
                {
                    if (users.Find(u => u.Id == userId) is not { } registered)
                        continue;
                    registered.UdpEndPoint = datagram.RemoteEndPoint;
                }
                await udp.SendAsync(Frame(new ConnectionUDPOK()), datagram.RemoteEndPoint);
                continue;
            }

            User? sender;
            lock (users)
                sender = users.Find(u => datagram.RemoteEndPoint.Equals(u.UdpEndPoint));
            if (sender is null)
                continue;
            foreach (var other in Others(sender))
            {
                if (other.UdpEndPoint is { } endPoint)
                    await udp.SendAsync(message, endPoint);
            }
        }
    }

    private User[] Others(User user)
    {
        lock (users)
            return users.Where(u => u != user).ToArray();
    }

    private void SendUsersList()
    {
        User[] loggedIn;
        UsersUpdate usersUpdate;
        lock (users)
        {
            loggedIn = users.ToArray();
            usersUpdate = new UsersUpdate(loggedIn.Where(u => u.Driver is not null).Select(u => u.Driver!.Value).ToList(),
                loggedIn.Where(u => u.Driver is null).Select(u => u.Name).ToList());
        }
        var list = Frame(usersUpdate);
        foreach (var user in loggedIn)
            SendTcp(user.Tcp, list);
    }

    private static void SendTcp(TcpClient client, byte[] message)
    {
        var frame = new byte[4 + message.Length];
        BinaryPrimitives.WriteInt32BigEndian(frame, message.Length);
        message.CopyTo(frame, 4);
        try
        {
            lock (client)
                client.GetStream().Write(frame);
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException or InvalidOperationException)
        {
            // the client is gone; its own connection ends it
        }
    }

    private static async Task<byte[]> ReadFrame(NetworkStream stream)
    {
        var header = new byte[4];
        await stream.ReadExactlyAsync(header);
        var message = new byte[BinaryPrimitives.ReadInt32BigEndian(header)];
        await stream.ReadExactlyAsync(message);
        return message;
    }

    private static BinaryReader Reader(byte[] message) => new(new MemoryStream(message, 1, message.Length - 1));

    private static byte[] Frame(IMessage message)
    {
        using var ms = new MemoryStream();
        using var bw = new BinaryWriter(ms);
        bw.Write((byte)message.Type);
        message.ToNetBytes(bw);
        return ms.ToArray();
    }
}
