/*
 * Holds the lap time and three sector times as integers, plus an optional driver name.
 */
namespace ACC_DRIVE.Types.Interfaces
{
    public interface IBaseLap
    {
        int LapTime { get; set; }
        int Sector1 { get; set; }
        int Sector2 { get; set; }
        int Sector3 { get; set; }
        string? FullName { get; set; }
    }
}
