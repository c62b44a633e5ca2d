namespace ACCTV.Network
{
    /// <summary>
    /// Where a car is, as the broadcasting interface reports it
    /// </summary>
    public enum CarLocation
    {
        /// <summary>
        /// None is 0, so a default CarLocation reads as None.
        /// </summary>
        None,
        Track,
        PitLane,
        PitEntry,
        PitExit
    }
}
