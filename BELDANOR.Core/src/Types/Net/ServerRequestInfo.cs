/*
 * Message whose only payload is a hash string, written and read with NetHelpers; FromNetBytes
 * builds it through an object initializer rather than the constructor.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

using System.IO;

public struct ServerRequestInfo : IMessage
{
    public readonly string Hash { get; init; }
    MessageType IMessage.Type => MessageType.ServerRequestInfo;

    public ServerRequestInfo(string hash)
    {
        Hash = hash;
    }


    public void ToNetBytes(BinaryWriter bw)
    {
        NetHelpers.WriteString(bw, Hash);
    }

    public static ServerRequestInfo FromNetBytes(BinaryReader br)
    {
        return new ServerRequestInfo()
        {
            Hash = NetHelpers.ReadString(br)
        };
    }
}
