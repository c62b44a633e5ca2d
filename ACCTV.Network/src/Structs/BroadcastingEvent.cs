namespace ACCTV.Network.Structs
{
    /// <summary>
    /// Event sent by the broadcasting interface
    /// </summary>
    public readonly record struct BroadcastingEvent
    {
        /// <summary>
        /// As a record struct, two events with equal Type and TimeMs compare equal.
        /// </summary>
        public BroadcastingCarEventType Type { get; init; }
        /// <summary>
        /// Session time of the event in milliseconds
        /// </summary>
        public int TimeMs { get; init; }
    }
}
