namespace ACCTV.Network
{
    /// <summary>
    /// Type of a broadcasting event
    /// </summary>
    public enum BroadcastingCarEventType
    {
        /// <summary>
        /// Members take implicit values 0 to 4 in this order; inserting one renumbers those after
        /// it.
        /// </summary>
        Crash,
        BestSessionLap,
        LapCompleted,
        LiveFinish,
        LiveStart
    }
}
