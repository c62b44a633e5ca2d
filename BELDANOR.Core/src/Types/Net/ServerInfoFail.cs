/*
 * Message of type ServerInfoFail whose only payload is an error text, written and read as a single
 * string through NetHelpers.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

using System.IO;

public struct ServerInfoFail : IMessage
{
    public readonly string ErrorMessage { get; init; }
    MessageType IMessage.Type => MessageType.ServerInfoFail;

    public ServerInfoFail(string errorMessage)
    {
        ErrorMessage = errorMessage;
    }


    public void ToNetBytes(BinaryWriter bw)
    {
        NetHelpers.WriteString(bw, ErrorMessage);
    }

    public static ServerInfoFail FromNetBytes(BinaryReader br)
    {
        return new ServerInfoFail()
        {
            ErrorMessage = NetHelpers.ReadString(br)
        };
    }
}
