/*
 * The UDP connection message, whose only payload is a user ID written as a four-byte integer in
 * network byte order and swapped back on read.
 */
namespace BELDANOR.Core.Types.Net;

using System.IO;
using System.Net;

public struct ConnectionUDP : IMessage
{
    public int UserID { readonly get; set; }
    MessageType IMessage.Type => MessageType.ConnectionUDP;

    public ConnectionUDP(int userId)
    {
        UserID = userId;
    }

    public void ToNetBytes(BinaryWriter bw)
    {
        bw.Write(IPAddress.HostToNetworkOrder(UserID));
    }

    public static ConnectionUDP FromNetBytes(BinaryReader br)
    {
        return new ConnectionUDP(IPAddress.HostToNetworkOrder(br.ReadInt32()));
    }
}
