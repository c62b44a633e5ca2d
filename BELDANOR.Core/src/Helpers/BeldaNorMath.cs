using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Helpers;

/// <summary>
/// Geometry on the ground plane (X and Z; Y is the height)
/// </summary>
public static class BeldaNorMath
{
    public static float PointDistance(NetVec3 a, NetVec3 b)
    {
        // Y is ignored, so two points at different heights can be 0 apart.
        var dx = b.X - a.X;
        var dz = b.Z - a.Z;
        return MathF.Sqrt(dx * dx + dz * dz);
    }

    /// <summary>
    /// Distance of point p to the segment from a to b
    /// </summary>
    public static float DistanceToSegment(NetVec3 a, NetVec3 b, NetVec3 p)
    {
        var dx = b.X - a.X;
        var dz = b.Z - a.Z;
        var lengthSquared = dx * dx + dz * dz;
        // t is the projection clamped to the segment, and a zero-length segment uses a. For
        // example, a=(0,0), b=(10,0), p=(5,3) give t=0.5 and distance 3.
        var t = lengthSquared == 0 ? 0 : Math.Clamp(((p.X - a.X) * dx + (p.Z - a.Z) * dz) / lengthSquared, 0, 1);
        return PointDistance(new NetVec3(a.X + t * dx, p.Y, a.Z + t * dz), p);
    }

    /// <summary>
    /// The point in the frame of a car at origin facing heading (radians): Z ahead, X sideways to the right
    /// </summary>
    public static NetVec3 GetLocalCoordinate(float heading, NetVec3 origin, NetVec3 point)
    {
        var dx = point.X - origin.X;
        var dz = point.Z - origin.Z;
        var sin = MathF.Sin(heading);
        var cos = MathF.Cos(heading);
        // Rotates the ground offset by heading. Y stays a plain height difference.
        return new NetVec3(dx * cos - dz * sin, point.Y - origin.Y, dx * sin + dz * cos);
    }

    public static float RadianToDegree(float radian) => radian * 180f / MathF.PI;

    /// <summary>
    /// Wraps an angle in radians into -pi..pi
    /// </summary>
    public static float ClampToPi(float radian)
    {
        // C# % keeps the dividend's sign, so negative results are shifted up. For example, 3π/2
        // becomes -π/2, and π maps to -π.
        var wrapped = (radian + MathF.PI) % (2 * MathF.PI);
        return (wrapped < 0 ? wrapped + 2 * MathF.PI : wrapped) - MathF.PI;
    }
}
