/*
 * Derives display values for a lap once, in the constructor: an abbreviated driver name and
 * TimeSpan forms of the millisecond lap and sector times.
 */
using System;

namespace ACC_DRIVE.Types.Types;

public abstract class BaseLap
{
    public BaseLap(string fullName, int lapTime, int sector1, int sector2, int sector3)
    {
        ShortName = GetShortName(fullName);
        LapTimeSpan = TimeSpan.FromMilliseconds(lapTime);
        Sector1Span = TimeSpan.FromMilliseconds(sector1);
        Sector2Span = TimeSpan.FromMilliseconds(sector2);
        Sector3Span = TimeSpan.FromMilliseconds(sector3);
    }

    public string ShortName { get; set; }
    public TimeSpan LapTimeSpan { get; set; }
    public TimeSpan Sector1Span { get; set; }
    public TimeSpan Sector2Span { get; set; }
    public TimeSpan Sector3Span { get; set; }

    private static string GetShortName(string fullName)
    {
        // Example: "Ab Cd Ef" gives "A. Ef"; a single word stays unchanged, and a null name throws
        // here.
        var parts = fullName.Split(' ');
        if (parts.Length >= 2)
        {
            var first = parts[0];
            var last = parts[parts.Length - 1];
            // A leading or trailing space leaves an empty part, e.g. " Ef" splits into "" and
            // "Ef", so the full name is returned.
            if (!string.IsNullOrEmpty(first) && !string.IsNullOrEmpty(last))
                return $"{first[0]}. {last}";
        }

        return fullName;
    }
}
