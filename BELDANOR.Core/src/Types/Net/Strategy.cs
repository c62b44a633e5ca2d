/*
 * A strategy message that the sender writes field by field into a BinaryWriter and the receiver
 * rebuilds from a BinaryReader. There is no length prefix or field tag, so FromNetBytes must read
 * exactly the types and order that ToNetBytes writes. A new field has to go in the same position
 * in both methods, or every later field is misread.
 */
using System.Net;
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

public readonly record struct Strategy : IMessage
{
    public MessageType Type => MessageType.Strategy;

    public DateTime TimeStamp { get; init; }

    public string Sender { get; init; }

    public int Fuel { get; init; }

    public int TyreSet { get; init; }

    public string TyreCompound { get; init; }

    public float TyreFL { get; init; }

    public float TyreFR { get; init; }

    public float TyreRL { get; init; }

    public float TyreRR { get; init; }

    public Driver Driver { get; init; }

    public bool ChangeBodyWork { get; init; }

    public bool ChangeSuspension { get; init; }

    public bool ChangeTyre { get; init; }

    public float AirTemp { get; init; }

    public float TrackTemp { get; init; }

    public void ToNetBytes(BinaryWriter bw)
    {
        // ToBinary keeps the DateTime kind, and HostToNetworkOrder makes the 64-bit value
        // big-endian on the wire; FromNetBytes reverses both steps.
        bw.Write(IPAddress.HostToNetworkOrder(TimeStamp.ToBinary()));
        NetHelpers.WriteString(bw, Sender);
        bw.Write(IPAddress.HostToNetworkOrder(Fuel));
        bw.Write(IPAddress.HostToNetworkOrder(TyreSet));
        NetHelpers.WriteString(bw, TyreCompound);
        NetHelpers.WriteFloat(bw, TyreFL);
        NetHelpers.WriteFloat(bw, TyreFR);
        NetHelpers.WriteFloat(bw, TyreRL);
        NetHelpers.WriteFloat(bw, TyreRR);
        // Driver writes its own bytes here, in the middle of the message, so Driver's layout is
        // part of this message's layout.
        Driver.ToNetBytes(bw);
        // Each bool takes one byte.
        bw.Write(ChangeBodyWork);
        bw.Write(ChangeSuspension);
        bw.Write(ChangeTyre);
        NetHelpers.WriteFloat(bw, AirTemp);
        NetHelpers.WriteFloat(bw, TrackTemp);
    }

    public static Strategy FromNetBytes(BinaryReader br) => new Strategy
    {
        TimeStamp = DateTime.FromBinary(IPAddress.NetworkToHostOrder(br.ReadInt64())),
        Sender = NetHelpers.ReadString(br),
        Fuel = IPAddress.NetworkToHostOrder(br.ReadInt32()),
        TyreSet = IPAddress.NetworkToHostOrder(br.ReadInt32()),
        TyreCompound = NetHelpers.ReadString(br),
        TyreFL = NetHelpers.ReadFloat(br),
        TyreFR = NetHelpers.ReadFloat(br),
        TyreRL = NetHelpers.ReadFloat(br),
        TyreRR = NetHelpers.ReadFloat(br),
        Driver = Driver.FromNetBytes(br),
        ChangeBodyWork = br.ReadBoolean(),
        ChangeSuspension = br.ReadBoolean(),
        ChangeTyre = br.ReadBoolean(),
        AirTemp = NetHelpers.ReadFloat(br),
        TrackTemp = NetHelpers.ReadFloat(br)
    };
}
