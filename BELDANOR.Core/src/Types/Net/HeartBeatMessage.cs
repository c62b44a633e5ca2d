/*
 * Heartbeat message carrying one integer Id, sent as four bytes in network byte order; its Type is
 * a public member, not an explicit interface implementation.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

using System.IO;
using System.Net;

public struct HeartBeatMessage : IMessage
{
    public readonly MessageType Type => MessageType.HeartBeat;
    public int Id { readonly get; init; }

    public HeartBeatMessage(int id)
    {
        Id = id;
    }

    public void ToNetBytes(BinaryWriter bw)
    {
        bw.Write(IPAddress.HostToNetworkOrder(Id));
    }

    public static HeartBeatMessage FromNetBytes(BinaryReader br)
    {
        return new HeartBeatMessage(IPAddress.NetworkToHostOrder(br.ReadInt32()));
    }
}
