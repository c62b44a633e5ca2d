/*
 * Wraps network lap info with derived per-lap figures such as gear shifts, speeds and
 * acceleration.
 */
namespace BELDANOR.Core.Types;

public class LapInfo(ACCTV.Datatypes.Network.LapInfo lapInfo, int lap, int shifts, int topSpeed, float avgSpeed, double acceleration, double deAcceleration) {
    /// <summary>
    /// Each property starts from its primary constructor argument; being init-only, an object
    /// initializer may still replace it.
    /// </summary>
    public ACCTV.Datatypes.Network.LapInfo Info { get; init; } = lapInfo;
    public int Lap { get; init; } = lap;
    public int Shifts { get; init; } = shifts;
    public int TopSpeed { get; init; } = topSpeed;
    public float AvgSpeed { get; init; } = avgSpeed;
    public double Acceleration { get; init; } = acceleration;
    public double DeAcceleration { get; init; } = deAcceleration;
}
