namespace ACCTV.Network.Custom
{
    /// <summary>
    /// A track as the broadcasting tool shows it: times, turns and the track map's paths
    /// </summary>
    public class TrackData
    {
        public int TrackId { get; init; }
        public string TrackName { get; init; } = "";
        /// <summary>
        /// Time lost in the pit lane, in seconds
        /// </summary>
        public int PitlaneTime { get; init; }
        /// <summary>
        /// Average lap time, in seconds
        /// </summary>
        public int AverageLaptime { get; init; }
        /// <summary>
        /// Turn name -> spline position of the turn
        /// </summary>
        public Dictionary<string, float> Turns { get; } = new();
        /// <summary>
        /// SVG path data of the track map; stays null when the track has no map or the map lacks
        /// that path.
        /// </summary>
        public string? PathLap { get; set; }
        public string? PathSF { get; set; }
        public string? PathS12 { get; set; }
        public string? PathS23 { get; set; }
        /// <summary>
        /// Read from the map's svg element; 0 when the track has no map or the attribute is
        /// missing.
        /// </summary>
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
