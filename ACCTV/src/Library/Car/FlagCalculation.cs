using System;
using System.Collections.Generic;
using System.Linq;
using ACCTV.Datatypes;
using ACCTV.Network;

namespace ACCTV.Library.Car;

public class FlagCalculation
{
    private static readonly int YellowFlagThreshold = 30;
    private static readonly int WhiteFlagThreshold = 40;
    private static readonly int CalcA = 230;
    private static readonly int CalcB = 80;
    private static readonly int CalcC = 150;
    private static readonly double CalcD = 0.6;
    private static readonly double CalcEW = 0.35;
    private static readonly double CalcEY = 0.2;

    private static double FlagThreshold(double param, double avgKphMinisector, bool function = false)
    {
        var resp = Math.Max((Math.Min(avgKphMinisector, CalcA) - CalcB) / CalcC, 0);
        return function ? Math.Pow(resp, 2) * CalcD + param : Math.Sqrt(resp) * CalcD + param;
    }

    public static void CalculateFlags(CarLocation CarLocation, bool Racing, Dictionary<float, List<int>> AvgSplineKph,
        ref float AvgSpline, ref List<int> CurrentMiniKph, float SplinePosition, int Kph, int Gear, bool NoRecentPitstop,
        DateTime Now, ref Flags Flags)
    {
        float spline = float.NaN;
        double flag_y = double.NaN;
        double flag_w = double.NaN;
        double avg = double.NaN;

        if (Racing && CarLocation != CarLocation.PitLane)
        {
            var first = AvgSplineKph.OrderBy(ask => Math.Abs(ask.Key - SplinePosition)).First();
            spline = first.Key;
            if (spline != AvgSpline)
            {
                if (!double.IsNaN(AvgSpline) && !Flags.YellowFlag && !Flags.WhiteFlag)
                {
                    AvgSplineKph[AvgSpline].AddRange(CurrentMiniKph);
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

            double dw = FlagThreshold(CalcEW, avg);
            double dy = FlagThreshold(CalcEY, avg);
            flag_y = !double.IsNaN(avg) ? avg * dy : double.NaN;
            flag_w = !double.IsNaN(avg) ? avg * dw : double.NaN;
        }

        if (CarLocation is CarLocation.PitExit or CarLocation.PitEntry or CarLocation.PitLane || double.IsNaN(flag_y) && Kph > YellowFlagThreshold || Kph > flag_y && Gear > 0)
        {
            Flags.AboveYellowThreshold = Now;

            if (CarLocation is CarLocation.PitExit or CarLocation.PitEntry or CarLocation.PitLane || double.IsNaN(flag_w) && Kph > WhiteFlagThreshold || Kph > flag_w)
            {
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

        if (Racing & NoRecentPitstop)
        {
            Flags.YellowFlag = (Now - Flags.AboveYellowThreshold) >= TimeSpan.FromMilliseconds(1000);
            Flags.WhiteFlag = (Now - Flags.AboveWhiteThreshold) >= TimeSpan.FromMilliseconds(1000);
        }
    }
}
