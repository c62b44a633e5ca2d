namespace BELDANOR.Core.Types.Net;

public readonly record struct StrategyHistory(List<Strategy> Strategies) : IMessage
{
    public MessageType Type => MessageType.StrategyHistory;

    /// <summary>
    /// Note: byte limits this message to saving 256 (0-255) messages.
    /// </summary>
    public void ToNetBytes(BinaryWriter bw)
    {
        // The count goes out as one byte, and FromNetByte must read it back with the same width.
        bw.Write((byte)Strategies.Count);
        foreach (var strategy in Strategies)
        {
            strategy.ToNetBytes(bw);
        }
    }

    /// <summary>
    /// Use byte to read count.
    /// </summary>
    public static StrategyHistory FromNetByte(BinaryReader br)
    {
        List<Strategy> strategies = new ();
        // A count of zero yields an empty list, not null.
        var count = br.ReadByte(); 
        for (var i = 0; i < count; i++)
        {
            strategies.Add(Strategy.FromNetBytes(br));
        }
        return new StrategyHistory(strategies);
    }
}
