/*
 * Status is sent as a single byte, so only values 0 to 255 survive the trip. A null Error goes out
 * as an empty string and comes back as empty, not null.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

public readonly record struct StrategyUpdate(StrategyStatus Status, string? Error = null) : IMessage
{
    public MessageType Type => MessageType.StrategyUpdate;

    public void ToNetBytes(BinaryWriter bw)
    {
        bw.Write((byte) Status);
        NetHelpers.WriteString(bw, Error ?? "");
    }

    public static StrategyUpdate FromNetBytes(BinaryReader br)
    {
        return new StrategyUpdate((StrategyStatus) br.ReadByte(), NetHelpers.ReadString(br));
    }
}
