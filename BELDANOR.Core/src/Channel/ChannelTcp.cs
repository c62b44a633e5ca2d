/*
 * Connect opens the socket, and Receive then starts the read loop and the heartbeat timer; Receive
 * does nothing if no Connect succeeded. Callers and the timer both use Send, which writes under a
 * lock that Close also takes to clear the stream. The read loop passes heartbeat echoes to the
 * ping bookkeeping and every other frame to MessageReceived, and a read failure raises
 * Disconnected only while the loop's stream is still the current one.
 */
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Sockets;
using BELDANOR.Core.Types.Net;
using Serilog;

namespace BELDANOR.Core.Channel;

/// <summary>
/// TCP channel to the team relay server. Each message goes with its length (4 bytes, big-endian) before it.
/// While receiving, a HeartBeatMessage with a rising id goes out every second; the server's echo gives the ping.
/// </summary>
public sealed class ChannelTcp
{
    public event EventHandler<OnMessageReceivedEventArgs>? MessageReceived;
    public event EventHandler<OnHeartBeatEventArgs>? HeartBeat;
    public event EventHandler<OnDisconnectEventArgs>? Disconnected;

    private readonly object _sendLock = new();
    /// <summary>
    /// Maps a heartbeat id to the Stopwatch timestamp when it was sent; an id with no echo stays
    /// until Close.
    /// </summary>
    private readonly ConcurrentDictionary<int, long> _heartBeatsSent = new();
    private TcpClient? _client;
    private NetworkStream? _stream;
    private Timer? _heartBeatTimer;
    /// <summary>
    /// Incremented atomically so that overlapping timer callbacks get distinct ids; the first id
    /// sent is 1.
    /// </summary>
    private int _heartBeatId;

    public bool Connect(string address, int port)
    {
        var client = new TcpClient();
        try
        {
            client.Connect(address, port);
        }
        catch (SocketException e)
        {
            Log.Error("TCP connection to {Address}:{Port} failed: {Message}", address, port, e.Message);
            client.Dispose();
            return false;
        }
        _client = client;
        _stream = client.GetStream();
        return true;
    }

    /// <summary>
    /// Starts reading messages and sending heartbeats
    /// </summary>
    public void Receive()
    {
        if (_stream is not { } stream)
            return;
        _heartBeatTimer = new Timer(SendHeartBeat, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        // The loop keeps the stream captured here so it can tell a Close from a failure.
        Task.Run(() => ReadMessages(stream));
    }

    public void Send(byte[] message)
    {
        // Example: a 3-byte message becomes a 7-byte frame starting 00 00 00 03.
        var frame = new byte[4 + message.Length];
        BinaryPrimitives.WriteInt32BigEndian(frame, message.Length);
        message.CopyTo(frame, 4);
        try
        {
            // Header and body go out in one Write under the lock, so frames from the timer and
            // from callers don't interleave.
            lock (_sendLock)
            {
                // Before Connect or after Close, the message is logged and dropped, not queued.
                if (_stream is null)
                {
                    Log.Warning("TCP channel not connected, message dropped");
                    return;
                }
                _stream.Write(frame);
            }
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException)
        {
            Log.Error("TCP send failed: {Message}", e.Message);
        }
    }

    public void Close()
    {
        // A heartbeat callback that is already running may still reach Send, which then drops its
        // message.
        _heartBeatTimer?.Dispose();
        var client = _client;
        lock (_sendLock)
        {
            _stream = null;
            _client = null;
        }
        client?.Dispose();
        // An echo that arrives after this finds no entry and raises no HeartBeat.
        _heartBeatsSent.Clear();
    }

    private async Task ReadMessages(NetworkStream stream)
    {
        var header = new byte[4];
        try
        {
            while (true)
            {
                await stream.ReadExactlyAsync(header);
                var message = new byte[BinaryPrimitives.ReadInt32BigEndian(header)];
                await stream.ReadExactlyAsync(message);
                // Heartbeat echoes are handled here and never reach MessageReceived.
                if (message.Length > 0 && message[0] == (byte)MessageType.HeartBeat)
                {
                    OnHeartBeatEcho(message);
                    continue;
                }
                MessageReceived?.Invoke(this, new OnMessageReceivedEventArgs { Message = message });
            }
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException)
        {
            // a channel closed by Close() ends quietly
            if (stream != _stream)
                return;
            // ReadExactlyAsync throws EndOfStreamException, which is an IOException, when the
            // server closes the connection.
            var reason = e is EndOfStreamException ? "Connection closed by the server" : e.Message;
            Disconnected?.Invoke(this, new OnDisconnectEventArgs { Message = reason });
        }
    }

    private void SendHeartBeat(object? state)
    {
        var heartBeat = new HeartBeatMessage(Interlocked.Increment(ref _heartBeatId));
        using var ms = new MemoryStream();
        using var bw = new BinaryWriter(ms);
        bw.Write((byte)heartBeat.Type);
        heartBeat.ToNetBytes(bw);
        // The timestamp is stored before sending so that a fast echo finds it.
        _heartBeatsSent[heartBeat.Id] = Stopwatch.GetTimestamp();
        Send(ms.ToArray());
    }

    private void OnHeartBeatEcho(byte[] message)
    {
        var heartBeat = HeartBeatMessage.FromNetBytes(new BinaryReader(new MemoryStream(message, 1, message.Length - 1)));
        if (_heartBeatsSent.TryRemove(heartBeat.Id, out var sent))
            HeartBeat?.Invoke(this, new OnHeartBeatEventArgs { Ping = (long)Stopwatch.GetElapsedTime(sent).TotalMilliseconds });
    }
}
