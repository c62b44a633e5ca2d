/*
 * Describes a lap by seven text fields (game version, car, session, track and tyre); every field
 * is nullable, so no description is required.
 */
using System;

namespace ACC_DRIVE.Types.Interfaces
{
    public interface ILapDto
    {

        string? ACCVersion { get; set; }
        string? CarClass { get; set; }
        string? CarModel { get; set; }
        string? SessionType { get; set; }
        string? TrackName { get; set; }
        string? TyreType { get; set; }
        string? Version { get; set;  }
    }
}
