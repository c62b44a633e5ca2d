/*
 * Acknowledgement message with no payload: ToNetBytes writes nothing and FromNetBytes consumes
 * nothing, so the message type alone carries the meaning.
 */
namespace BELDANOR.Core.Types.Net;

using System.IO;

public struct ConnectionUDPOK : IMessage
{
    MessageType IMessage.Type => MessageType.ConnectionUDPOK;

    public ConnectionUDPOK() { }

    public void ToNetBytes(BinaryWriter bw) { }

    public static ConnectionUDPOK FromNetBytes(BinaryReader br)
    {
        return new ConnectionUDPOK();
    }
}
