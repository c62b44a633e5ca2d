/*
 * A network message exposes its kind and writes its own bytes to a BinaryWriter.
 */
using System.IO;

namespace BELDANOR.Core.Types.Net
{
    public interface IMessage
    {
        MessageType Type { get; }

        void ToNetBytes(BinaryWriter bw);
    }
}
