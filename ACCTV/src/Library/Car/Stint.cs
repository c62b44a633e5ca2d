/*
 * Tracks one stint from a start time and lap until PitExit sets the stop lap and time. Duration
 * measures up to the stop, or up to the current Globals.Time while the stint is still running.
 * Stints sort by start time.
 */
using ACCTV.Datatypes;
using ACCTV.Helper;
using ACCTV.Interfaces.Car;
using System;

namespace ACCTV.Library.Car;

public class Stint : KSObservableObject, IStint, IComparable<Stint>
{
    #region Events
    public event IStint.StintFinishedEventHandler? StintFinished = null;
    #endregion
    #region Properties
    public DateTime Start { get => Get<DateTime>(); init => Set(value); }
    public int StartLap { get => Get<int>(); init => Set(value); }
    /// <summary>
    /// Every assignment, including null, raises StintFinished and then notifies a change to
    /// Duration, which is why PitExit sets StopLap before Stop.
    /// </summary>
    public DateTime? Stop { get => Get<DateTime>(); set { Set(value); StintFinished?.Invoke(); NotifyUpdate(nameof(Duration)); } }
    public int StopLap { get => Get<int>(); set => Set(value); }
    public TimeSpan? Duration
    {
        get
        {
            // A Stop of null or DateTime.MinValue counts as still running.
            if (Stop.HasValue && Stop != DateTime.MinValue)
            {
                return Stop - Start;
            }

            return Globals.Time - Start;
        }
    }
    #endregion

    public Stint(DateTime start, int startLap)
    {
        StartLap = startLap;
        Start = start;
    }

    public void PitExit(DateTime? exitTime, int exitLap)
    {
        StopLap = exitLap;
        Stop = exitTime;
    }

    public int CompareTo(Stint? other)
    {
        // other must not be null, or this throws NullReferenceException.
        return Start.CompareTo(other!.Start);
    }
}
