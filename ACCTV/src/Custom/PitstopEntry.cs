using ACCTV.Datatypes;
using ACCTV.Helper;
using ACCTV.Interfaces.Car;
using ACCTV.Interfaces.Custom;

namespace ACCTV.Custom;

/// <summary>
/// One pit stop of a car: its times, the standstill in the box, penalty and driver swap
/// </summary>
public class PitstopEntry : KSObservableObject, IPitstopEntry
{
    /// <summary>
    /// standingDone sums finished standstills; standingSince has a value only while the car stands.
    /// </summary>
    private TimeSpan standingDone;
    private DateTime? standingSince;

    public DateTime? PitEntryTime { get => Get<DateTime?>(); set => Set(value); }
    public DateTime? PitExitTime { get => Get<DateTime?>(); set => Set(value); }
    public TimeSpan PitEntrySessionTime { get => Get<TimeSpan>(); set => Set(value); }
    public TimeSpan PitExitSessionTime { get => Get<TimeSpan>(); set => Set(value); }
    public int Lap { get => Get<int>(); set => Set(value); }
    public bool PitWindowOpen { get => Get<bool>(); set => Set(value); }
    public bool MandatoryValid { get => Get<bool>(); set => Set(value); }
    public bool PenaltyServed { get => Get<bool>(); set => Set(value); }
    public bool StintStarted { get => Get<bool>(); set => Set(value); }
    public PenaltyType PenaltyType { get => Get<PenaltyType>(); set => Set(value); }
    public bool Ported { get => Get<bool>(); set => Set(value); }
    public bool Reversed { get => Get<bool>(); set => Set(value); }
    public IDriverViewModel? OldDriver { get => Get<IDriverViewModel?>(); set => Set(value); }
    public IDriverViewModel? NewDriver { get => Get<IDriverViewModel?>(); set => Set(value); }

    /// <summary>
    /// Time the car stood still in the box
    /// </summary>
    public TimeSpan StandingTimeSpan { get => Get<TimeSpan>(); private set => Set(value); }

    public void DriverSwap(IDriverViewModel oldDriver, IDriverViewModel newDriver)
    {
        OldDriver = oldDriver;
        NewDriver = newDriver;
    }

    /// <summary>
    /// The car stops: a standstill starts
    /// </summary>
    public void Stop(DateTime time)
    {
        // ??= keeps the first stop time, so a repeated Stop during one standstill does not restart
        // it.
        standingSince ??= time;
    }

    /// <summary>
    /// The car moves again: the standstill is added to StandingTimeSpan
    /// </summary>
    public void Go(DateTime time)
    {
        // Go without a prior Stop adds nothing but still republishes the total. Standstills add
        // up: 3 s, then 2 s, gives 5 s.
        if (standingSince is { } since)
            standingDone += time - since;
        standingSince = null;
        StandingTimeSpan = standingDone;
    }

    /// <summary>
    /// Keeps StandingTimeSpan current while the car stands
    /// </summary>
    public void UpdateTime(DateTime time)
    {
        // While standing, the running part is added: 3 s done plus 1.5 s since the stop shows 4.5
        // s.
        StandingTimeSpan = standingDone + (standingSince is { } since ? time - since : TimeSpan.Zero);
    }
}
