/*
 * One telemetry sample stored as a mutable struct of sector, speed, inputs, gear, rpm, planar
 * position, forces and per-wheel slip values.
 */
using ACC_DRIVE.Interfaces;

namespace ACC_DRIVE.Types.Types;

public struct TelemetryPoint : ITelemetryPointV2
{
    /// <summary>
    /// Because this is a struct, reading an element from a List&lt;TelemetryPoint&gt; yields a
    /// copy, so setting a property on it leaves the list unchanged; replace the element instead.
    /// </summary>
    public int Sector { get; set; }
    public float Spline { get; set; }
    public float Speed { get; set; }
    public int Laptime { get; set; }
    public float Throttle { get; set; }
    public float Brake { get; set; }
    public int Gear { get; set; }
    public int Rpm { get; set; }
    public int CornerSpeed { get; set; }
    public int TC { get; set; }
    public int TC2 { get; set; }
    public int ABS { get; set; }
    public float BB { get; set; }
    public float TCActiv { get; set; }
    public float ABSActiv { get; set; }
    public float SteerAngle { get; set; }
    public float PositionX { get; set; }
    public float PositionZ { get; set; }
    public float FinalFF { get; set; }
    public float GFLong { get; set; }
    public float GFLat { get; set; }
    public float WheelSlipFL { get; set; }
    public float WheelSlipFR { get; set; }
    public float WheelSlipRL { get; set; }
    public float WheelSlipRR { get; set; }
}
