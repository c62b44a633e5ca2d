/*
 * Tracks a car's pit stops and stints from per-tick data. CalculatePitstops works as a small state
 * machine on car location. In the pit lane it fills CurrentPitstop, at pit exit it commits that
 * entry to Pitstops and starts a fresh one, and on track it clears half-built data. CalculateStint
 * closes the previous stint and opens the next from the committed stop. NewDriver and OldDriver
 * attach driver swaps, parking a late new driver until the next pit exit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ACCTV.Datatypes;
using ACCTV.Interfaces.Broadcasting;
using ACCTV.Interfaces.Car;
using ACCTV.Interfaces.Custom;
using ACCTV.Library.Car;
using ACCTV.Custom;
using ACCTV.Helper;
using ACCTV.Network;

namespace ACCTV.Library.Modules.Car;

public class PitstopModule : KSObservableObject
{
    public ObservableCollection<IPitstopEntry> Pitstops { get; } = new();
    public ObservableCollection<Stint> Stints { get; } = new();
    /// <summary>
    /// Driver announced too long after the last pit exit; the next pit exit attaches it to that
    /// stop and clears it.
    /// </summary>
    private IDriverViewModel PendingNewDriver = null;

    public bool StandingInPit
    {
        get => Get<bool>();
        set => Set(value);
    }

    public IPitstopEntry LastPitstop => Pitstops.LastOrDefault();

    public IPitstopEntry CurrentPitstop
    {
        get => Get<IPitstopEntry>();
        set => Set(value);
    }

    /// <summary>
    /// Penalty stops never count, even when long enough for the mandatory time.
    /// </summary>
    public int MandatoryStopsDone => Pitstops.Count((p) => p.MandatoryValid && !p.PenaltyServed);
    /// <summary>
    /// Floored at zero: 2 required, 1 done and offset +1 gives 2, while offset -3 gives 0 instead
    /// of -2.
    /// </summary>
    public int StopsToDo => Math.Max(0, MandatoryPitstops - MandatoryStopsDone + StopsToDoOffset);

    public int MandatoryPitstops
    {
        get => Get<int>();
        set => Set(value);
    }

    public bool HasStopsToDo => StopsToDo > 0;

    public bool HasMandatoryStopsToDo
    {
        get => Get<bool>();
        set => Set(value);
    }

    public PitstopModule()
    {
        Pitstops.CollectionChanged += Pitstops_CollectionChanged;
    }

    /// <summary>
    /// Resets for a new session and installs the PitstopEntry that CalculatePitstops dereferences
    /// and casts on every tick, so it must run first.
    /// </summary>
    public void Init()
    {
        Pitstops?.Clear();
        Stints?.Clear();
        CurrentPitstop = new PitstopEntry();
        MandatoryStopsToDo = "";
        StopsToDoOffset = 0;
        PendingNewDriver = null;
        NotifyAll();
    }

    /// <summary>
    /// Raises change notices for computed properties, which have no backing store to notify on
    /// their own.
    /// </summary>
    private void NotifyAll()
    {
        NotifyUpdate(nameof(MandatoryStopsDone));
        NotifyUpdate(nameof(StopsToDo));
        NotifyUpdate(nameof(HasStopsToDo));
        NotifyUpdate(nameof(StintHistory));
        NotifyUpdate(nameof(CurrentStint));
        NotifyUpdate(nameof(StopsToDoOffsetString));
    }

    /// <summary>
    /// Only closed stints with a real Stop time; the open current stint is excluded.
    /// </summary>
    public IEnumerable<Stint> StintHistory => Stints.Where(s => s.Stop != null && s.Stop != DateTime.MinValue);
    public Stint CurrentStint => Stints.LastOrDefault();

    public string MandatoryStopsToDo
    {
        get => Get<string>();
        set
        {
            // Dependent notices are skipped when Set returns false; any non-empty string means
            // mandatory stops remain.
            if (!Set(value)) return;
            HasMandatoryStopsToDo = (value != "");
            NotifyUpdate(nameof(StopsToDo));
            NotifyUpdate(nameof(HasStopsToDo));
        }
    }

    public int StopsToDoOffset
    {
        get => Get<int>();
        set
        {
            Set(value);
            NotifyUpdate(nameof(StopsToDo));
            NotifyUpdate(nameof(HasStopsToDo));
            NotifyUpdate(nameof(StopsToDoOffsetString));
        }
    }
    /// <summary>
    /// Positive offsets get an explicit plus: 2 shows "+2", 0 shows "0", -1 shows "-1".
    /// </summary>
    public string StopsToDoOffsetString => (StopsToDoOffset > 0 ? "+" : "") + StopsToDoOffset;

    /// <summary>
    /// On the tick the racing state changes, it opens lap-0 stints for the team and for the driver
    /// marked Driving; First throws if there is none. Otherwise it acts once per non-penalty stop,
    /// guarded by StintStarted.
    /// </summary>
    public void CalculateStint(IDriverViewModel driver, in IEnumerable<IDriverViewModel> drivers, bool racingStateChanged, in DateTime GlobalTime)
    {
        if (racingStateChanged)
        {
            Stints.Add(new Stint(GlobalTime, 0));
            drivers.First(d => d.Driving).Stints.Add(new Stint(GlobalTime, 0));
        }
        else if (LastPitstop is { PenaltyServed: false, StintStarted: false })
        {
            // Picks the driver whose last stint started latest; drivers with no stint sort first.
            var lastDriver = drivers.OrderBy(d => d.LastStint?.Start).LastOrDefault();
            if (lastDriver != null && lastDriver.LastStint != null)
            {
                lastDriver.LastStint.Stop = LastPitstop.PitEntryTime ?? GlobalTime;
                lastDriver.LastStint.StopLap = LastPitstop.Lap;
            }

            if (Stints.Count > 0)
            {
                Stints.Last().Stop = LastPitstop.PitEntryTime ?? GlobalTime;
                Stints.Last().StopLap = LastPitstop.Lap;
                NotifyUpdate(nameof(StintHistory));
            }

            // Example: a stop logged on lap 14 starts the next stint on lap 15.
            driver.Stints.Add(new Stint(LastPitstop.PitExitTime ?? GlobalTime, LastPitstop.Lap + 1));
            Stints.Add(new Stint(LastPitstop.PitExitTime ?? GlobalTime, LastPitstop.Lap + 1));

            LastPitstop.StintStarted = true;
        }
    }

    public void CurrentStopDriverSwap(IDriverViewModel oldDriver, IDriverViewModel newDriver)
    {
        CurrentPitstop.DriverSwap(oldDriver, newDriver);
    }

    /// <summary>
    /// Example: avgLap 95000 ms with pit exit 40 s ago puts the driver on the last stop. With no
    /// last stop or exit time, span is null, the comparison is false, and the driver waits in
    /// PendingNewDriver.
    /// </summary>
    public void NewDriver(IDriverViewModel driver, in DateTime GlobalTime, double? avgLap)
    {
        TimeSpan? span = GlobalTime - LastPitstop?.PitExitTime;
        var timeSpan = TimeSpan.FromMilliseconds(avgLap ?? 60000);

        if (span < timeSpan)
        {
            LastPitstop.NewDriver = driver;
            LastPitstop.NewDriver.Stints.Add(new Stint(LastPitstop.PitExitTime ?? GlobalTime, LastPitstop.Lap));
        }
        else
        {
            PendingNewDriver = driver;
        }
    }

    /// <summary>
    /// Sets the same driver as old and new, so a stop without a swap shows one driver; a later new
    /// driver overwrites NewDriver.
    /// </summary>
    public void OldDriver(IDriverViewModel driver)
    {
        CurrentPitstop.OldDriver = driver;
        CurrentPitstop.NewDriver = driver;
    }

    /// <summary>
    /// Stop and Go are triggered by comparing kph with uKph. Notify is true only on the tick a stop
    /// is committed.
    /// </summary>
    public void CalculatePitstops(CarLocation carLocation, bool HasPorted, in bool hasPortedNow, in bool pitOpened,
        in bool pitWindowOpen, in TimeSpan sessionTime, in int mandatoryPitstops, in string CurrentPenaltyType,
        in int MandatoryStopTime, in int kph, in int uKph, in int uGear, in int uLaps,
        ref DateTime? CurrentPenaltyServed, in DateTime GlobalTime, out bool Notify)
    {
        Notify = false;
        switch (carLocation)
        {
            case CarLocation.PitExit:
                // Commits only a stop with an entry time and no exit yet, so each pit lane visit
                // is committed once.
                if (CurrentPitstop.PitEntryTime != null && CurrentPitstop.PitExitTime == null)
                {
                    // The stop counts as a served penalty only if the penalty was served within 1
                    // s before this tick.
                    if (CurrentPenaltyServed != null && (GlobalTime - CurrentPenaltyServed) <= TimeSpan.FromMilliseconds(1000))
                    {
                        CurrentPitstop.PenaltyServed = true;
                        if (CurrentPenaltyType != null && CurrentPenaltyType.StartsWith("Drive-Through"))
                        {
                            CurrentPitstop.PenaltyType = PenaltyType.Through;
                        }

                        if (CurrentPenaltyType != null && CurrentPenaltyType.StartsWith("Stop&Go"))
                        {
                            // Stop&Go length comes from standing time: 25 s gives StopGo20, while
                            // exactly 20 s gives StopGo10.
                            CurrentPitstop.PenaltyType = CurrentPitstop.StandingTimeSpan.TotalSeconds >= 30
                                ? PenaltyType.StopGo30
                                : CurrentPitstop.StandingTimeSpan.TotalSeconds > 20
                                    ? PenaltyType.StopGo20
                                    : PenaltyType.StopGo10;
                        }
                    }
                    else
                    {
                        CurrentPitstop.PenaltyServed = false;
                    }

                    CurrentPitstop.PitExitTime = GlobalTime;
                    CurrentPitstop.PitExitSessionTime = sessionTime;

                    // Dispatcher.Invoke changes the collection on the UI thread and blocks until
                    // the add is done.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Pitstops.Add(CurrentPitstop);
                    });

                    if (CurrentPitstop != null && CurrentPitstop.OldDriver != null)
                    {
                        // A driver with no stint yet gets one that starts and stops at this exit.
                        if (CurrentPitstop.OldDriver.LastStint == null)
                        {
                            CurrentPitstop.OldDriver.Stints.Add(new Stint(GlobalTime, 0)
                            {
                                Stop = CurrentPitstop.PitExitTime,
                                StopLap = CurrentPitstop.Lap
                            });
                        }
                        else
                        {
                            CurrentPitstop.OldDriver.LastStint?.PitExit(CurrentPitstop.PitExitTime, CurrentPitstop.Lap);
                        }
                    }

                    if (PendingNewDriver != null)
                    {
                        CurrentPitstop.NewDriver = PendingNewDriver;
                        CurrentPitstop.NewDriver.Stints.Add(
                            new Stint(CurrentPitstop.PitExitTime ?? GlobalTime, CurrentPitstop.Lap));
                    }

                    Notify = true;

                    NotifyUpdate(nameof(MandatoryStopsDone));
                    NotifyUpdate(nameof(StopsToDo));
                    NotifyUpdate(nameof(HasStopsToDo));

                    // Clearing PendingNewDriver keeps it from attaching to a later stop as well.
                    CurrentPitstop = new PitstopEntry();
                    PendingNewDriver = null;
                }

                break;

            case CarLocation.PitLane:
                if (hasPortedNow)
                    ((PitstopEntry)CurrentPitstop).Ported = true;

                // First pit lane tick of a visit: records entry data, and a car already stationary
                // counts as standing.
                if (CurrentPitstop.PitEntryTime == null)
                {
                    if (CurrentPitstop.PitEntryTime == null)
                    {
                        CurrentPitstop.PitEntryTime = GlobalTime;
                    }

                    CurrentPitstop.PitEntrySessionTime = sessionTime;
                    CurrentPitstop.Lap = uLaps;
                    CurrentPitstop.PitWindowOpen = pitWindowOpen;

                    if (uKph == 0)
                        this.StandingInPit = true;
                }

                if (!((PitstopEntry)CurrentPitstop).Reversed && uGear == -1 && uKph > 0)
                    ((PitstopEntry)CurrentPitstop).Reversed = true;

                // Porting into the box counts as stopping even without a speed change.
                if ((uKph == 0 && kph != 0) | hasPortedNow)
                {
                    CurrentPitstop.Stop(GlobalTime);
                    this.StandingInPit = true;
                }
                else if (uKph != 0 && kph == 0)
                {
                    CurrentPitstop.Go(GlobalTime);
                    this.StandingInPit = false;
                    // Valid only if not ported, pits and window open, and the car stood at least
                    // MandatoryStopTime seconds; 31.2 s against 30 qualifies.
                    if ((!HasPorted && CurrentPitstop.StandingTimeSpan.TotalSeconds >= MandatoryStopTime) && pitOpened &&
                        CurrentPitstop.PitWindowOpen)
                        CurrentPitstop.MandatoryValid = true;
                }


                CurrentPitstop.UpdateTime(GlobalTime);
                break;

            // The pit entry road leaves the stop being built untouched.
            case CarLocation.PitEntry:
                break;

            default:
                // Back on track without passing pit exit, times and drivers are dropped, so a
                // stale entry cannot trigger a commit.
                if (CurrentPitstop.PitEntryTime != null)
                    CurrentPitstop.PitEntryTime = null;

                if (CurrentPitstop.PitExitTime != null)
                    CurrentPitstop.PitExitTime = null;

                if (CurrentPitstop.OldDriver != null)
                    CurrentPitstop.OldDriver = null;

                if (CurrentPitstop.NewDriver != null)
                    CurrentPitstop.NewDriver = null;
                break;
        }

        // 2 required with 1 done shows "1"; with 2 done it shows "", which clears
        // HasMandatoryStopsToDo.
        var mandatoryStopsToDo = mandatoryPitstops - MandatoryStopsDone;

        if (mandatoryPitstops > 0)
            MandatoryStopsToDo = mandatoryStopsToDo < 1 ? "" : mandatoryStopsToDo.ToString();

        NotifyUpdate(nameof(StandingInPit));
    }

    private void Pitstops_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        NotifyUpdate(nameof(LastPitstop));
    }
}
