/*
 * Server reply to a connection request, holding a success flag, a user ID and a text message.
 * These are serialized in that fixed order, with the ID as a four-byte integer in network byte
 * order.
 */
namespace BELDANOR.Core.Types.Net;

using System.IO;
using System.Net;
using BELDANOR.Core.Helpers;

public struct ConnectionResponse : IMessage
{
    public bool Succes { readonly get; set; }
    public int UserID { readonly get; set; }
    public string Message { readonly get; set; }
    MessageType IMessage.Type => MessageType.ConnectionReply;

    public ConnectionResponse(bool succes, int userId, string message)
    {
        Succes = succes;
        UserID = userId;
        Message = message;
    }

    /// <summary>
    /// Sets UserID to -1, which is the value a receiver sees whenever this overload built the
    /// reply.
    /// </summary>
    public ConnectionResponse(bool succes, string message)
    {
        Succes = succes;
        UserID = -1;
        Message = message;
    }

    public void ToNetBytes(BinaryWriter bw)
    {
        bw.Write(Succes);
        bw.Write(IPAddress.HostToNetworkOrder(UserID));
        NetHelpers.WriteString(bw, Message);
    }

    public static ConnectionResponse FromNetBytes(BinaryReader br)
    {
        // The 32-bit byte swap is its own inverse, so applying HostToNetworkOrder to the value
        // just read restores host order, as NetworkToHostOrder would.
        return new ConnectionResponse()
        {
            Succes = br.ReadBoolean(),
            UserID = IPAddress.HostToNetworkOrder(br.ReadInt32()),
            Message = NetHelpers.ReadString(br)
        };
    }
}
