/*
 * Carries a client's name and password as the connection message: ToNetBytes writes both strings
 * through NetHelpers and FromNetBytes reads them back in the same order, because the payload has
 * no field tags.
 */
namespace BELDANOR.Core.Types.Net;

using System.IO;
using BELDANOR.Core.Helpers;

public struct ConnectionRequest : IMessage
{
    public string Name { readonly get; set; }
    public string Password { readonly get; set; }
    MessageType IMessage.Type => MessageType.Connection;

    public ConnectionRequest(string name, string password)
    {
        Name = name;
        Password = password;
    }


    public void ToNetBytes(BinaryWriter bw)
    {
        NetHelpers.WriteString(bw, Name);
        NetHelpers.WriteString(bw, Password);
    }

    public static ConnectionRequest FromNetBytes(BinaryReader br)
    {
        return new ConnectionRequest()
        {
            Name = NetHelpers.ReadString(br),
            Password = NetHelpers.ReadString(br)
        };
    }
}
