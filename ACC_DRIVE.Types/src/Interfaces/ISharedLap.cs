/*
 * Flattens the members of IBaseLap and ILapDto into one lap record with a Guid, temperatures and a
 * creation time. It redeclares those members instead of inheriting, so an implementer counts as
 * neither of those interfaces unless it lists them too.
 */
using System;

namespace ACC_DRIVE.Types.Interfaces
{
    public interface ISharedLap
    {
        Guid Id { get; set; }
        float TotalSectors { get; set; }
        string? ACCVersion { get; set; }
        int? AirTemp { get; set; }
        string? CarClass { get; set; }
        string? CarModel { get; set; }
        DateTime? Created { get; set; }
        string? FullName { get; set; }
        int LapTime { get; set; }
        int Sector1 { get; set; }
        int Sector2 { get; set; }
        int Sector3 { get; set; }
        string? SessionType { get; set; }
        string? TrackName { get; set; }
        int? TrackTemp { get; set; }
        string? TyreType { get; set; }
        string? Version { get; set; }
    }
}
