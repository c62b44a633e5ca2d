/*
 * Immutable lap result: conditions, lap and sector times, plus recorded telemetry.
 */
namespace BELDANOR.Core.Types;

public readonly record struct LapDto(
    string TrackName, string Version, string ACCVersion, string CarModel, string CarClass, string SessionType, string TyreType,
    int AirTemp, int TrackTemp, int LapTime, int Sector1, int Sector2, int Sector3, float TotalSectors,
    List<TelemetryPoint> Telemetry);
