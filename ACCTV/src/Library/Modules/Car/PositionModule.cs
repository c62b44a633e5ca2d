/*
 * Turns a car's lap count and track spline into one sortable number, CalculatedPosition = laps +
 * spline; for example, lap 3 at 0.45 gives 3.45. A line crossing is detected when the spline wraps
 * from 0.9 or more to 0.1 or less while the car is moving. Once race time is over, such a crossing
 * can end the car's race and fire NotifyRaceWinner. RaceFinished then stays set until Init.
 */
using ACCTV.Network;

namespace ACCTV.Library.Modules.Car;

public class PositionModule
{
    // params for calculate position
    public int Laps { get; private set; }
    public int FinishPosition { get; private set; }
    public float SplinePosition { get; private set; }
    public float CalculatedPosition { get; private set; }
    public bool RaceFinished { get; private set; }
    public delegate void NotifyRaceWinnerEvent();
    public event NotifyRaceWinnerEvent NotifyRaceWinner;

    public PositionModule()
    {
        
    }

    public void Init()
    {
        Laps = 0;
        FinishPosition = 0;
        SplinePosition = 0;
        CalculatedPosition = 0;
        RaceFinished = false;
    }

    public void CalculatePosition(in bool Racing, in RaceSessionType raceSessionType, in bool raceFinished,
        in bool raceTimeOver, in float lastSpline, in float splinePosition, in int kph,
        in bool racingStateChanged, in int ulaps, in int laps, in CarLocation carLocation, in bool hasPorted,
        in bool hasPortedNow, in int position)
    {
        // Laps restarts from the laps argument on every call, so increments made here only last if
        // the caller passes Laps back.
        Laps = laps;
        if (Racing && !racingStateChanged && !RaceFinished)
        {
            if (lastSpline >= 0.9 && splinePosition <= 0.1 && kph > 0)
            {
                if (raceTimeOver)
                {
                    if (raceSessionType == RaceSessionType.RACE)
                    {
                        if (position == 1)
                        {
                            NotifyRaceWinner?.Invoke();
                            RaceFinished = true;
                        }

                        // A finishing crossing sets spline 0 plus one lap, and the spline-0 check
                        // at the end keeps this CalculatedPosition afterwards.
                        if (raceFinished)
                        {
                            RaceFinished = true;
                            FinishPosition = position;
                            SplinePosition = 0;
                            Laps++;
                            this.CalculatedPosition = Laps + this.SplinePosition;
                        }
                        else
                        {
                            SplinePosition = splinePosition;
                            Laps++;
                        }
                    }
                    else
                    {
                        RaceFinished = true;
                        Laps++;
                    }
                }
                else
                {
                    SplinePosition = splinePosition;
                    Laps++;
                }
            }
            else
            {
                SplinePosition = splinePosition;
                if (!hasPorted)
                {
                    // Mid-lap, the lap count is resynced to ulaps only between spline 0.2 and 0.8,
                    // away from the wrap point.
                    if (splinePosition is > 0.2f and < 0.8f)
                    {
                        Laps = ulaps;
                    }
                }
                else if (hasPortedNow && lastSpline < SplinePosition)
                {
                    // A port from 0.3 to 0.95 would jump nearly a lap forward, so one lap is taken
                    // off.
                    Laps -= 1;
                }
            }
        }
        else
        {
            SplinePosition = splinePosition;
            // Here only the spline sets laps: 0.85 ranks as -0.15, behind 0.05 at lap 0.
            if (SplinePosition < 0.2)
            {
                Laps = 0;
            }
            else
                Laps = -1;
        }

        if (!Racing)
        {
            SplinePosition = splinePosition;
            if (carLocation == CarLocation.PitLane)
            {
                // Pit lane cars sort below all others, and a later spline lowers them further: 0.3
                // gives -2.3.
                Laps = -2;
                CalculatedPosition = Laps - SplinePosition;
            }
            else
                Laps = -1;
        }

        if (hasPorted && Laps == 0 && SplinePosition > 0.9 && raceSessionType == RaceSessionType.RACE)
            Laps = -2;

        // A spline of exactly 0 keeps the previous value, preserving the frozen finishing value.
        if (Racing) this.CalculatedPosition = this.SplinePosition != 0 ? Laps + this.SplinePosition : CalculatedPosition;
    }
}
