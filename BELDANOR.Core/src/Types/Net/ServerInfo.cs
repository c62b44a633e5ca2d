/*
 * Describes a server by hash, address, port and password. ToNetBytes writes the three strings
 * through NetHelpers and the port as a network-order integer, and FromNetBytes reads them back in
 * the same order. Equality and GetHashCode both use all four members, so equal values hash alike.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

using System;
using System.IO;
using System.Net;

public struct ServerInfo : IMessage, IEquatable<ServerInfo>
{
    public readonly string Hash { get; init; }
    public readonly string Address { get; init; }
    public readonly int Port { get; init; }
    public readonly string Password { get; init; }
    MessageType IMessage.Type => MessageType.ServerInfo;

    public ServerInfo(string hash, string address, int port, string psw)
    {
        Hash = hash;
        Address = address;
        Port = port;
        Password = psw;

    }


    public void ToNetBytes(BinaryWriter bw)
    {
        NetHelpers.WriteString(bw, Hash);
        NetHelpers.WriteString(bw, Address);
        bw.Write(IPAddress.HostToNetworkOrder(Port));
        NetHelpers.WriteString(bw, Password);
    }

    public static ServerInfo FromNetBytes(BinaryReader br)
    {
        // Object initializer members are evaluated in the order written, which keeps this read
        // sequence aligned with ToNetBytes; reordering either side misreads every field after the
        // change.
        return new ServerInfo()
        {
            Hash = NetHelpers.ReadString(br),
            Address = NetHelpers.ReadString(br),
            Port = IPAddress.NetworkToHostOrder(br.ReadInt32()),
            Password = NetHelpers.ReadString(br)
        };
    }


    public readonly override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        
        builder.Append($"{nameof(ServerInfo)} {{ ");
        
        // PrintMembers always returns true, so the output looks like "ServerInfo { Hash = h,
        // Address = a, Port = 80, Password = p }".
        if (PrintMembers(builder))
            builder.Append(' ');
        
        builder.Append('}');
        
        return builder.ToString();
    }

    private readonly bool PrintMembers(System.Text.StringBuilder builder)
    {
        builder.Append($"{ nameof(Hash) } = { Hash }");
        builder.Append($", { nameof(Address) } = { Address }");
        builder.Append($", { nameof(Port) } = { Port }");
        builder.Append($", { nameof(Password) } = { Password }");
        
        return true;
    }

    public static bool operator !=(ServerInfo left, ServerInfo right) => !(left == right);

    public static bool operator ==(ServerInfo left, ServerInfo right) => left.Equals(right);

    public override readonly int GetHashCode()
    {
        // Each step multiplies the running hash by a fixed constant before adding the next member,
        // so member order matters; null strings add 0, and overflow wraps in the default unchecked
        // context.
        var hashCode = Hash?.GetHashCode() ?? 0;
        hashCode = hashCode * -1521134295 + (Address?.GetHashCode() ?? 0);
        hashCode = hashCode * -1521134295 + Port.GetHashCode();
        hashCode = hashCode * -1521134295 + (Password?.GetHashCode() ?? 0);
        return hashCode;
    }

    public override readonly bool Equals(object? obj) => obj is ServerInfo other && Equals(other);

    /// <summary>
    /// string.Equals(string, string) compares ordinally and accepts nulls, so two instances with
    /// nulls in the same members compare equal.
    /// </summary>
    public readonly bool Equals(ServerInfo other) =>
        string.Equals(Hash, other.Hash) && string.Equals(Address, other.Address) && Port.Equals(other.Port) && string.Equals(Password, other.Password);
}
