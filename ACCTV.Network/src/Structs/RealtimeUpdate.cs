namespace ACCTV.Network.Structs
{
    /// <summary>
    /// Session state sent by the broadcasting interface
    /// </summary>
    public readonly record struct RealtimeUpdate
    {
        public SessionPhase Phase { get; init; }
        /// <summary>
        /// A default update has SessionType 0, which is PRACTICE, not DEFAULT.
        /// </summary>
        public RaceSessionType SessionType { get; init; }
        public int FocusedCarIndex { get; init; }
    }
}
