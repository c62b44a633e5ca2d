namespace BELDANOR.Core.Types.Net;

/// <summary>
/// Message between server/client, sent to update the current selected id. 
/// </summary>
public readonly record struct StrategySelectedDriverID(byte SelectedID) : IMessage
{
    public MessageType Type => MessageType.StrategySelectedDriverID;

    /// <summary>
    /// One byte on the wire, so ids range from 0 to 255.
    /// </summary>
    public void ToNetBytes(BinaryWriter bw) => bw.Write(SelectedID);
    
    public static StrategySelectedDriverID FromNetBytes(BinaryReader br)
    {
        var b = br.ReadByte();
        return new StrategySelectedDriverID(b);
    }
}
