/*
 * Record of track-cut state, with both constructors applying the same rules. A remainingLaps of 0
 * or 1 sets BoxBoxBox, and a warning count of exactly 8 resets WarningCount to 0 and sets DT. For
 * example, (8, 1.5f, 1) gives WarningCount 0, TimeGain "1.5", and DT and BoxBoxBox both true.
 */
using System.Globalization;

namespace BELDANOR.Core.Types;

public record TrackCutData
{
    public int WarningCount { get; init; }

    public string TimeGain { get; init; } = string.Empty;
    
    public bool DT { get; init; }
    
    public bool BoxBoxBox { get; init; }

    public TrackCutData(int warningCount, float timeGain, int remainingLaps = -1)
    {
        WarningCount = warningCount;
        // Invariant culture keeps "." as the decimal separator whatever the current locale.
        TimeGain = timeGain.ToString(CultureInfo.InvariantCulture);

        if (remainingLaps is 0 or 1)
        {
            BoxBoxBox = true;
        }
            
        if (warningCount == 8)
        {
            WarningCount = 0;
            DT = true;
        }
    }

    public TrackCutData(int warningCount, string timeGain, int remainingLaps = -1)
    {
        WarningCount = warningCount;
        TimeGain = timeGain;
            
        if (remainingLaps is 0 or 1)
        {
            BoxBoxBox = true;
        }
            
        if (warningCount == 8)
        {
            WarningCount = 0;
            DT = true;
        }
    }

    public TrackCutData()
    {
    }
}
