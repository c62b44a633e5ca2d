using ACCTV.Datatypes.Network;

namespace ACCTV.Network.Structs
{
    /// <summary>
    /// State of one car sent by the broadcasting interface
    /// </summary>
    public readonly record struct RealtimeCarUpdate
    {
        /// <summary>
        /// Value equality covers all members; CurrentLap compares by reference, since LapInfo is a
        /// class declaring no Equals.
        /// </summary>
        public int CarIndex { get; init; }
        public CarLocation CarLocation { get; init; }
        public int Kph { get; init; }
        public float SplinePosition { get; init; }
        public int Position { get; init; }
        public float Yaw { get; init; }
        public float WorldPosX { get; init; }
        public float WorldPosY { get; init; }
        /// <summary>
        /// The lap being driven, null when there is none
        /// </summary>
        public LapInfo? CurrentLap { get; init; }
    }
}
