/*
 * Carries the same lap metadata as SharedLapResponse plus the full list of telemetry samples, but
 * does not inherit BaseLap, so no short name or TimeSpan values are derived.
 */
using System;
using System.Collections.Generic;
using ACC_DRIVE.Interfaces;
using ACC_DRIVE.Types.Interfaces;
using ACC_DRIVE.Types.Types;

namespace ACC_DRIVE.Types.Responses;

public sealed class TelemetryResponse: ISharedLap, ITelemetry
{
    public Guid Id { get; set; }
    public float TotalSectors { get; set; }
    public string ACCVersion { get; set; } = null!;
    public int? AirTemp { get; set; }
    public string CarClass { get; set; } = null!;
    public string CarModel { get; set; } = null!;
    public DateTime? Created { get; set; }
    public string FullName { get; set; } = null!;
    public int LapTime { get; set; }
    public int Sector1 { get; set; }
    public int Sector2 { get; set; }
    public int Sector3 { get; set; }
    public string SessionType { get; set; } = null!;
    public string TrackName { get; set; } = null!;
    public int? TrackTemp { get; set; }
    public string TyreType { get; set; } = null!;
    public string Version { get; set; } = null!;
    /// <summary>
    /// Init-only fixes the list reference after creation, though its contents can still change; it
    /// is null unless set.
    /// </summary>
    public List<TelemetryPoint> Telemetry { get; init; } = null!;
}
