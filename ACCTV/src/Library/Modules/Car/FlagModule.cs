/*
 * Decides on each car update whether the car is slow enough to count as a yellow or white flag
 * case. It keeps a rolling history of speeds for each track spline point and averages the point
 * nearest the car to scale the speed thresholds. It then stamps in the caller's Flags the last
 * time the car was above each threshold. A flag turns on once that stamp is a second old. Callers
 * keep AvgSpline, CurrentMiniKph and Flags between calls and pass them by ref.
 */
using ACCTV.Datatypes;
using ACCTV.Network;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ACCTV.Library.Modules.Car
{
    public class FlagModule
    {
        private readonly int YellowFlagThreshold = 30;
        private readonly int WhiteFlagThreshold = 40;
        private readonly int SpeedCapKph = 230;
        private readonly int SpeedFloorKph = 80;
        private readonly int SpeedRangeKph = 150;
        private readonly double SpeedFactorWeight = 0.6;
        private readonly double WhiteFlagBaseFactor = 0.35;
        private readonly double YellowFlagBaseFactor = 0.2;

        public FlagModule() { }

        public void Init() { }

        private double FlagThreshold(double baseFactor, double avgKphMinisector, bool squared = false)
        {
            // Clamps the average to 230, maps 80 to 230 kph onto 0 to 1 and floors it at 0. A NaN
            // average gives NaN. For example, at 155 kph the factor is 0.5, and yellow gives
            // sqrt(0.5)*0.6+0.2 ≈ 0.624.
            double speedFactor = Math.Max((Math.Min(avgKphMinisector, SpeedCapKph) - SpeedFloorKph) / SpeedRangeKph, 0);
            return (squared ? Math.Pow(speedFactor, 2) : Math.Sqrt(speedFactor)) * SpeedFactorWeight + baseFactor;
        }

        public void CalculateFlags(CarLocation CarLocation, bool Racing, Dictionary<float, List<int>> AvgSplineKph, ref float AvgSpline, ref List<int> CurrentMiniKph, float SplinePosition, int Kph, int Gear, bool NoRecentPitstop, DateTime Now, ref Flags Flags)
        {
            float nextSpline = float.NaN;
            double yellowFlagThreshold = double.NaN;
            double whiteFlagThreshold = double.NaN;
            double avgKphMinisector = double.NaN;
            if (Racing && CarLocation != CarLocation.PitLane)
            {
                // Picks the spline key closest to the car. An empty dictionary makes First throw.
                KeyValuePair<float, List<int>> keyValuePair = AvgSplineKph.OrderBy(ask => Math.Abs(ask.Key - SplinePosition)).First();
                nextSpline = keyValuePair.Key;
                if (nextSpline != AvgSpline)
                {
                    // Merges the finished minisector's samples only while no flag is up, which
                    // keeps samples taken while flagged out of the history. AvgSpline is NaN
                    // before the first minisector.
                    if (!double.IsNaN(AvgSpline) && !Flags.YellowFlag && !Flags.WhiteFlag)
                    {
                        AvgSplineKph[AvgSpline].AddRange(CurrentMiniKph);
                        // Keeps only the newest 100 samples per spline point.
                        if (AvgSplineKph[AvgSpline].Count > 100)
                        {
                            AvgSplineKph[AvgSpline].RemoveRange(0, AvgSplineKph[AvgSpline].Count - 100);
                        }
                    }
                    AvgSpline = nextSpline;
                    CurrentMiniKph = new List<int>();
                }
                CurrentMiniKph.Add(Kph);
                if (AvgSplineKph[AvgSpline].Any())
                {
                    avgKphMinisector = AvgSplineKph[AvgSpline].Average();
                }
                double thresholdWhite = FlagThreshold(WhiteFlagBaseFactor, avgKphMinisector);
                double thresholdYel = FlagThreshold(YellowFlagBaseFactor, avgKphMinisector);
                // Turns the factors into absolute speeds. For example, 155 * 0.624 ≈ 96.7 kph for
                // yellow.
                yellowFlagThreshold = !double.IsNaN(avgKphMinisector) ? avgKphMinisector * thresholdYel : double.NaN;
                whiteFlagThreshold = !double.IsNaN(avgKphMinisector) ? avgKphMinisector * thresholdWhite : double.NaN;
            }
            // Any pit location counts as above both thresholds. With no average, the fixed 30 and
            // 40 kph limits apply. By precedence, Gear > 0 is checked only against the dynamic
            // yellow limit.
            if (CarLocation is CarLocation.PitLane or CarLocation.PitEntry or CarLocation.PitExit || (double.IsNaN(yellowFlagThreshold) && Kph > YellowFlagThreshold || Kph > yellowFlagThreshold && Gear > 0))
            {
                Flags.AboveYellowThreshold = Now;
                if (CarLocation is CarLocation.PitLane or CarLocation.PitEntry or CarLocation.PitExit || (double.IsNaN(whiteFlagThreshold) && Kph > WhiteFlagThreshold || Kph > whiteFlagThreshold))
                {
                    if (CarLocation is CarLocation.PitLane or CarLocation.PitEntry or CarLocation.PitExit)
                    {
                        Flags.WhiteFlagDelayActive = false;
                        Flags.AboveWhiteThreshold = Now;
                    }
                    else if (Flags.WhiteFlag && !Flags.WhiteFlagDelayActive)
                    {
                        // While a white flag is showing, regaining speed starts a 10 second delay
                        // before the white stamp is refreshed.
                        Flags.WhiteFlagDelayActive = true;
                        Flags.WhiteFlagDelay = Now;
                    }
                    else if (!Flags.WhiteFlagDelayActive || Flags.WhiteFlagDelayActive && DateTime.Now - Flags.WhiteFlagDelay > TimeSpan.FromMilliseconds(10000))
                    {
                        Flags.WhiteFlagDelayActive = false;
                        Flags.AboveWhiteThreshold = Now;
                    }
                }
            }
            if (Racing & NoRecentPitstop)
            {
                // Outside racing or right after a pit stop, the flags keep their previous values.
                Flags.YellowFlag = Now - Flags.AboveYellowThreshold >= TimeSpan.FromMilliseconds(1000);
                Flags.WhiteFlag = Now - Flags.AboveWhiteThreshold >= TimeSpan.FromMilliseconds(1000);
            }
        }
    }
}
