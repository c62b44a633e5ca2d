/*
 * Holds per-side body damage values for a car and turns them into network bytes and back.
 * ToNetBytes and FromNetBytes both use the order Front, Rear, Left, Right, so a change to one
 * needs the same change in the other.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

public readonly record struct BodyWorkDamage
{
    public float Front
    {
        get;
        init;
    }

    public float Rear
    {
        get;
        init;
    }

    public float Left
    {
        get;
        init;
    }

    public float Right
    {
        get;
        init;
    }

    /// <summary>
    /// Needs at least four elements in Front, Rear, Left, Right order. Any extra elements are
    /// ignored, such as the total that ToArray appends.
    /// </summary>
    public BodyWorkDamage(float[] values)
    {
        Front = values[0];
        Rear = values[1];
        Left = values[2];
        Right = values[3];
    }

    public byte[] ToNetBytes()
    {
        var ms = new MemoryStream();
        var bw = new BinaryWriter(ms);
        NetHelpers.WriteFloat(bw, Front);
        NetHelpers.WriteFloat(bw, Rear);
        NetHelpers.WriteFloat(bw, Left);
        NetHelpers.WriteFloat(bw, Right);

        return ms.ToArray();
    }

    public static BodyWorkDamage FromNetBytes(BinaryReader br) => new()
    {
        Front = NetHelpers.ReadFloat(br),
        Rear = NetHelpers.ReadFloat(br),
        Left = NetHelpers.ReadFloat(br),
        Right = NetHelpers.ReadFloat(br)
    };

    public float GetTotalDmg()
    {
        return Front + Rear + Right + Left;
    }

    /// <summary>
    /// Returns five elements, with the sum last: for Front 1, Rear 2, Left 3, Right 4 the result is
    /// [1, 2, 3, 4, 10].
    /// </summary>
    public float[] ToArray()
    {
        var tot = Front + Rear + Right + Left;
        var floats = new float[]
        {
            Front, Rear, Left, Right, tot
        };
        return floats;
    }
}
