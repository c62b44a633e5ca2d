/*
 * A three-float vector that can be built from separate floats, from a shared-memory vector or from
 * an array. It is written and read as X, Y, Z through NetHelpers.
 */
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

public readonly record struct NetVec3
{
    public float X
    {
        get;
        init;
    }

    public float Y
    {
        get;
        init;
    }

    public float Z
    {
        get;
        init;
    }

    public NetVec3(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public NetVec3(AssettoCorsaSharedMemory.accVec3 accVec3)
    {
        X = accVec3.x;
        Y = accVec3.y;
        Z = accVec3.z;
    }

    /// <summary>
    /// Reads only indexes 0 to 2, so a shorter array throws IndexOutOfRangeException.
    /// </summary>
    public NetVec3(float[] coordinates)
    {
        X = coordinates[0];
        Y = coordinates[1];
        Z = coordinates[2];
    }

    /// <summary>
    /// Writes to the caller's writer, so it can be nested inside a larger message.
    /// </summary>
    public void ToNetBytes(BinaryWriter bw)
    {
        NetHelpers.WriteFloat(bw, X);
        NetHelpers.WriteFloat(bw, Y);
        NetHelpers.WriteFloat(bw, Z);
    }

    public static NetVec3 FromNetBytes(BinaryReader br) => new()
    {
        X = NetHelpers.ReadFloat(br), Y = NetHelpers.ReadFloat(br), Z = NetHelpers.ReadFloat(br)
    };
};
