/*
 * Decides for each car whether a yellow or white flag should be raised, based on how far its speed
 * falls below a learned norm for its current track section. Each call adds the speed to a rolling
 * history for the nearest spline point, then derives yellow and white speed thresholds from that
 * section's average. It also refreshes the last times the car was above each threshold. A flag
 * turns on only once that time is at least one second old. The caller keeps AvgSpline,
 * CurrentMiniKph and Flags between calls through the ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ACCTV.Datatypes;
using ACCTV.Network;

namespace ACCTV.Library.Car;

public class FlagCalculation
{
    /// <summary>
    /// Fixed speeds in kph that apply when no learned average exists for the section.
    /// </summary>
    private static readonly int YellowFlagThreshold = 30;
    private static readonly int WhiteFlagThreshold = 40;
    private static readonly int SpeedCapKph = 230;
    private static readonly int SpeedFloorKph = 80;
    private static readonly int SpeedRangeKph = 150;
    private static readonly double SpeedFactorWeight = 0.6;
    private static readonly double WhiteFlagBaseFactor = 0.35;
    private static readonly double YellowFlagBaseFactor = 0.2;

    /// <summary>
    /// Maps a section's average speed onto a factor that is 0 at 80 kph and 1 at 230 kph or above,
    /// then returns baseFactor plus 0.6 times its square root (its square when squared is set).
    /// Example: avg 155 gives (155-80)/150 = 0.5, so white is 0.35 + 0.6*0.707 ≈ 0.774 and yellow ≈
    /// 0.624.
    /// </summary>
    private static double FlagThreshold(double baseFactor, double avgKphMinisector, bool squared = false)
    {
        var speedFactor = Math.Max((Math.Min(avgKphMinisector, SpeedCapKph) - SpeedFloorKph) / SpeedRangeKph, 0);
        return squared ? Math.Pow(speedFactor, 2) * SpeedFactorWeight + baseFactor : Math.Sqrt(speedFactor) * SpeedFactorWeight + baseFactor;
    }

    public static void CalculateFlags(CarLocation CarLocation, bool Racing, Dictionary<float, List<int>> AvgSplineKph,
        ref float AvgSpline, ref List<int> CurrentMiniKph, float SplinePosition, int Kph, int Gear, bool NoRecentPitstop,
        DateTime Now, ref Flags Flags)
    {
        float spline = float.NaN;
        double yellowKph = double.NaN;
        double whiteKph = double.NaN;
        double avg = double.NaN;

        if (Racing && CarLocation != CarLocation.PitLane)
        {
            // Snaps the position to the nearest section key; OrderBy().First() throws
            // InvalidOperationException when AvgSplineKph is empty.
            var first = AvgSplineKph.OrderBy(ask => Math.Abs(ask.Key - SplinePosition)).First();
            spline = first.Key;
            if (spline != AvgSpline)
            {
                // On leaving a section, the speeds collected there join its history only if no
                // flag is shown, so speeds sampled under a flag stay out of the average; a NaN
                // previous key stores nothing.
                if (!double.IsNaN(AvgSpline) && !Flags.YellowFlag && !Flags.WhiteFlag)
                {
                    AvgSplineKph[AvgSpline].AddRange(CurrentMiniKph);
                    // Keeps only the newest 100 samples: 95 stored plus 8 new makes 103, and the
                    // oldest 3 are removed.
                    if (AvgSplineKph[AvgSpline].Count > 100)
                    {
                        AvgSplineKph[AvgSpline].RemoveRange(0, AvgSplineKph[AvgSpline].Count - 100);
                    }
                }

            AvgSpline = spline;
            CurrentMiniKph = new List<int>();
            }

            CurrentMiniKph.Add(Kph);

            if (AvgSplineKph[AvgSpline].Count > 0)
            {
                avg = AvgSplineKph[AvgSpline].Average();
            }

            double whiteFactor = FlagThreshold(WhiteFlagBaseFactor, avg);
            double yellowFactor = FlagThreshold(YellowFlagBaseFactor, avg);
            // With avg 155, yellowKph ≈ 96.8 and whiteKph ≈ 120; with no history both stay NaN and
            // the fixed 30/40 kph values apply below.
            yellowKph = !double.IsNaN(avg) ? avg * yellowFactor : double.NaN;
            whiteKph = !double.IsNaN(avg) ? avg * whiteFactor : double.NaN;
        }

        // Any pit area counts as above both thresholds; otherwise the car must beat 30 kph when no
        // learned threshold exists, or beat yellowKph while in a forward gear.
        if (CarLocation is CarLocation.PitExit or CarLocation.PitEntry or CarLocation.PitLane || double.IsNaN(yellowKph) && Kph > YellowFlagThreshold || Kph > yellowKph && Gear > 0)
        {
            Flags.AboveYellowThreshold = Now;

            if (CarLocation is CarLocation.PitExit or CarLocation.PitEntry or CarLocation.PitLane || double.IsNaN(whiteKph) && Kph > WhiteFlagThreshold || Kph > whiteKph)
            {
                // Pit areas refresh the white timestamp at once and cancel any delay. A white flag
                // already shown is not cleared immediately: the first fast tick starts a delay,
                // and AboveWhiteThreshold is refreshed only once more than 10 s have passed since
                // that start.
                if (CarLocation is CarLocation.PitExit or CarLocation.PitEntry or CarLocation.PitLane)
                {
                    Flags.WhiteFlagDelayActive = false;
                    Flags.AboveWhiteThreshold = Now;
                }
                else if (Flags.WhiteFlag && !Flags.WhiteFlagDelayActive)
                {
                    Flags.WhiteFlagDelayActive = true;
                    Flags.WhiteFlagDelay = Now;
                }
                else if (!Flags.WhiteFlagDelayActive || Flags.WhiteFlagDelayActive && DateTime.Now - Flags.WhiteFlagDelay >
                    TimeSpan.FromMilliseconds(10000))
                {
                    Flags.WhiteFlagDelayActive = false;
                    Flags.AboveWhiteThreshold = Now;
                }
            }
        }

        // Flags change only while racing with no recent pit stop, otherwise keeping their last
        // values; each turns on once 1 s has passed since the car was last above its threshold.
        if (Racing & NoRecentPitstop)
        {
            Flags.YellowFlag = (Now - Flags.AboveYellowThreshold) >= TimeSpan.FromMilliseconds(1000);
            Flags.WhiteFlag = (Now - Flags.AboveWhiteThreshold) >= TimeSpan.FromMilliseconds(1000);
        }
    }
}
