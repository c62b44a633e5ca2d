/*
 * Describes one pit stop: entry and exit times, lap, pit-window and penalty state, driver swap and
 * standstill timing; StandingTimeSpan is read-only here and is driven by Stop, Go and UpdateTime.
 */
using ACCTV.Datatypes;
using ACCTV.Interfaces.Car;

namespace ACCTV.Interfaces.Custom;

/// <summary>
/// One pit stop of a car
/// </summary>
public interface IPitstopEntry
{
    DateTime? PitEntryTime { get; set; }
    DateTime? PitExitTime { get; set; }
    TimeSpan PitEntrySessionTime { get; set; }
    TimeSpan PitExitSessionTime { get; set; }
    int Lap { get; set; }
    bool PitWindowOpen { get; set; }
    bool MandatoryValid { get; set; }
    bool PenaltyServed { get; set; }
    bool StintStarted { get; set; }
    PenaltyType PenaltyType { get; set; }
    TimeSpan StandingTimeSpan { get; }
    IDriverViewModel? OldDriver { get; set; }
    IDriverViewModel? NewDriver { get; set; }
    void DriverSwap(IDriverViewModel oldDriver, IDriverViewModel newDriver);
    /// <summary>
    /// In PitstopEntry, a second Stop before Go keeps the first start time.
    /// </summary>
    void Stop(DateTime time);
    void Go(DateTime time);
    void UpdateTime(DateTime time);
}
