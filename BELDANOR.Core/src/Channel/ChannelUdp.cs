/*
 * Each datagram carries one whole message, so no length framing is needed. ReceiveUdp starts the
 * read loop only after Connect. Close clears the field before disposing, so the loop that then
 * fails sees it was closed and raises no Disconnected.
 */
using System.Net.Sockets;
using Serilog;

namespace BELDANOR.Core.Channel;

/// <summary>
/// UDP channel to the team relay server: one message a datagram
/// </summary>
public sealed class ChannelUdp
{
    public event EventHandler<OnMessageReceivedEventArgs>? MessageReceived;
    public event EventHandler<OnDisconnectEventArgs>? Disconnected;

    private UdpClient? _client;

    public void Connect(string address, int port)
    {
        _client = new UdpClient();
        // A UDP Connect sends nothing; it sets the default remote endpoint and filters incoming
        // datagrams to it. Unlike the TCP channel, a failure here throws to the caller.
        _client.Connect(address, port);
    }

    /// <summary>
    /// Starts reading datagrams
    /// </summary>
    public void ReceiveUdp()
    {
        if (_client is { } client)
            Task.Run(() => ReadMessages(client));
    }

    public void Send(byte[] message)
    {
        try
        {
            // Before Connect or after Close, the message is dropped without a log entry.
            _client?.Send(message);
        }
        catch (Exception e) when (e is SocketException or ObjectDisposedException)
        {
            Log.Error("UDP send failed: {Message}", e.Message);
        }
    }

    public void Close()
    {
        var client = _client;
        _client = null;
        client?.Dispose();
    }

    private async Task ReadMessages(UdpClient client)
    {
        try
        {
            while (true)
            {
                var result = await client.ReceiveAsync();
                MessageReceived?.Invoke(this, new OnMessageReceivedEventArgs { Message = result.Buffer });
            }
        }
        catch (Exception e) when (e is SocketException or ObjectDisposedException)
        {
            // a channel closed by Close() ends quietly
            if (client == _client)
                Disconnected?.Invoke(this, new OnDisconnectEventArgs { Message = e.Message });
        }
    }
}
