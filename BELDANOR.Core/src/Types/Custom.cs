/*
 * Value-type bundle of counters that is copied on assignment; TimeGained defaults to null and the
 * numbers to zero.
 */
namespace BELDANOR.Core.Types
{
    public struct Custom
    {
        public int CornerSpeed;
        public int Incidents;
        public byte TrackLimitWarnings;
        public string TimeGained;
        public int Optimal;
    }
}
