/*
 * Immutable message holding a single incident count, serialized as one 32-bit integer in network
 * byte order. Equality, hashing and ToString depend on Count alone, so two instances with the same
 * count are interchangeable.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

using System;
using System.IO;
using System.Net;

public readonly struct Incidents : IMessage, IEquatable<Incidents>
{
    public int Count { get; init; }
    MessageType IMessage.Type => MessageType.Incidents;

    public static Incidents FromNetBytes(BinaryReader br)
    {
        return new Incidents()
        {
            Count = IPAddress.NetworkToHostOrder(br.ReadInt32())
        };
    }

    public void ToNetBytes(BinaryWriter bw)
    {
        bw.Write(IPAddress.HostToNetworkOrder(Count));
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();

        builder.Append($"{nameof(Incidents)} {{ ");

        // PrintMembers always returns true, so a space always precedes the closing brace: a Count
        // of 3 gives "Incidents { Count = 3 }".
        if (PrintMembers(builder))
            builder.Append(' ');

        builder.Append('}');

        return builder.ToString();
    }

    private bool PrintMembers(System.Text.StringBuilder builder)
    {
        builder.Append($"{nameof(Count)} = {Count}");
        return true;
    }

    /// <summary>
    /// != negates ==, which calls Equals(Incidents), so changing the equality rule there updates
    /// both operators.
    /// </summary>
    public static bool operator !=(Incidents left, Incidents right) => !(left == right);

    public static bool operator ==(Incidents left, Incidents right) => left.Equals(right);

    public override int GetHashCode() => Count.GetHashCode();

    public override bool Equals(object? obj) => obj is Incidents other && Equals(other);

    public bool Equals(Incidents other) => Count == other.Count;
}
