/*
 * Lap result that extends BaseLap, so constructing it stores the raw millisecond times here and
 * also has the base constructor derive the short name and TimeSpan copies. The other metadata is
 * set afterwards through the property setters.
 */
using System;
using ACC_DRIVE.Interfaces;
using ACC_DRIVE.Types.Interfaces;
using ACC_DRIVE.Types.Types;

namespace ACC_DRIVE.Types.Responses;

public sealed class SharedLapResponse : BaseLap, ISharedLap
{
    public SharedLapResponse(string fullName, int lapTime, int sector1, int sector2, int sector3) :
        base(fullName, lapTime, sector1, sector2, sector3)
    {
        // The base constructor has already run, so these keep the raw values next to the derived
        // ones; changing them later does not refresh ShortName or the base spans.
        FullName = fullName;
        LapTime = lapTime;
        Sector1 = sector1;
        Sector2 = sector2;
        Sector3 = sector3;
    }

    public Guid Id { get; set; }
    public string Version { get; set; } = null!;
    public string ACCVersion { get; set; } = null!;
    public string FullName { get; set; }
    public string TrackName { get; set; } = null!;
    public string CarModel { get; set; } = null!;
    public string CarClass { get; set; } = null!;
    public string SessionType { get; set; } = null!;
    public int? AirTemp { get; set; }
    public int? TrackTemp { get; set; }
    public float TotalSectors { get; set; }
    public int LapTime { get; set; }
    public int Sector1 { get; set; }
    public int Sector2 { get; set; }
    public int Sector3 { get; set; }
    public string TyreType { get; set; } = null!;
    public DateTime? Created { get; set; }
}
