/*
 * Names the lap operations; the default numbering runs from CheckBestLap as 0 to
 * GetUnSharedBestLap as 7.
 */
namespace ACC_DRIVE.Types.Endpoints
{
    public enum LapEndPoints
    {
        CheckBestLap,
        Create,
        Update,
        GetBestLap,
        GetBestLaps,
        GetPersonalBest,
        GetTelemetry,
        GetUnSharedBestLap

    }
}
