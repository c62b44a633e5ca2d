/*
 * Message whose whole payload is one password string, written with NetHelpers.WriteString and read
 * back with NetHelpers.ReadString; the init-only property is set through the constructor or an
 * object initializer.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

using System.IO;

public struct ServerRequest : IMessage
{
    public readonly string Password { get; init; }
    MessageType IMessage.Type => MessageType.ServerRequest;

    public ServerRequest(string password)
    {
        Password = password;
    }

    public void ToNetBytes(BinaryWriter bw)
    {
        NetHelpers.WriteString(bw, Password);
    }

    public static ServerRequest FromNetBytes(BinaryReader br)
    {
        return new ServerRequest()
        {
            Password = NetHelpers.ReadString(br)
        };
    }
}
