/*
 * Each writer has a matching reader. Floats and doubles travel as their raw bit patterns,
 * byte-swapped as integers, so their values round-trip exactly.
 */
using System.Net;
using System.Text;

namespace BELDANOR.Core.Helpers;

/// <summary>
/// Reads and writes the team protocol's values in network byte order (big-endian);
/// strings are UTF-8 with their byte length before them
/// </summary>
public static class NetHelpers
{
    public static void WriteString(BinaryWriter bw, string value)
    {
        // A null string is written with length 0 and reads back as an empty string.
        var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
        // The prefix counts bytes, not characters: "é" is sent as 00 00 00 02 followed by two
        // bytes.
        bw.Write(IPAddress.HostToNetworkOrder(bytes.Length));
        bw.Write(bytes);
    }

    public static string ReadString(BinaryReader br)
    {
        var length = IPAddress.NetworkToHostOrder(br.ReadInt32());
        // At the end of the stream, ReadBytes returns fewer bytes instead of throwing.
        return Encoding.UTF8.GetString(br.ReadBytes(length));
    }

    public static void WriteFloat(BinaryWriter bw, float value) =>
        bw.Write(IPAddress.HostToNetworkOrder(BitConverter.SingleToInt32Bits(value)));

    public static float ReadFloat(BinaryReader br) =>
        BitConverter.Int32BitsToSingle(IPAddress.NetworkToHostOrder(br.ReadInt32()));

    public static void WriteDouble(BinaryWriter bw, double value) =>
        bw.Write(IPAddress.HostToNetworkOrder(BitConverter.DoubleToInt64Bits(value)));

    public static double ReadDouble(BinaryReader br) =>
        BitConverter.Int64BitsToDouble(IPAddress.NetworkToHostOrder(br.ReadInt64()));
}
