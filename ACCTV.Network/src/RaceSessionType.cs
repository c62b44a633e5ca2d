namespace ACCTV.Network
{
    /// <summary>
    /// Type of the running session, DEFAULT when no session is known
    /// </summary>
    public enum RaceSessionType
    {
        /// <summary>
        /// Explicit, non-contiguous values; a default instance is 0, which is PRACTICE, not
        /// DEFAULT.
        /// </summary>
        DEFAULT = -1,
        PRACTICE = 0,
        QUALIFY = 4,
        RACE = 10
    }
}
