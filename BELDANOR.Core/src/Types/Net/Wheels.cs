/*
 * Per-wheel float values in FL, FR, RL, RR order, sent as four floats. Unlike the other net types,
 * its properties can be set after creation.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

public record struct Wheels
{
    public float Fl { get; set; }

    public float Fr { get; set; }

    public float Rl { get; set; }

    public float Rr { get; set; }

    /// <summary>
    /// Requires at least four elements in that order. ToArray returns the same order, so new
    /// Wheels(w.ToArray()) gives back an equal value.
    /// </summary>
    public Wheels(float[] values)
    {
        Fl = values[0];
        Fr = values[1];
        Rl = values[2];
        Rr = values[3];
    }

    public Wheels(float fl, float fr, float rl, float rr)
    {
        Fl = fl;
        Fr = fr;
        Rl = rl;
        Rr = rr;
    }

    public void ToNetBytes(BinaryWriter bw)
    {
        NetHelpers.WriteFloat(bw, Fl);
        NetHelpers.WriteFloat(bw, Fr);
        NetHelpers.WriteFloat(bw, Rl);
        NetHelpers.WriteFloat(bw, Rr);
    }

    /// <summary>
    /// Object initializer members are evaluated top to bottom, which keeps the reads in the order
    /// they were written.
    /// </summary>
    public static Wheels FromNetBytes(BinaryReader br) => new()
    {
        Fl = NetHelpers.ReadFloat(br),
        Fr = NetHelpers.ReadFloat(br),
        Rl = NetHelpers.ReadFloat(br),
        Rr = NetHelpers.ReadFloat(br)
    };

    public float[] ToArray()
    {
        var floats = new float[4];
        floats[0] = Fl;
        floats[1] = Fr;
        floats[2] = Rl;
        floats[3] = Rr;
        return floats;
    }
}
