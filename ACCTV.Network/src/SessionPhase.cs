namespace ACCTV.Network
{
    /// <summary>
    /// Phase of the running session
    /// </summary>
    public enum SessionPhase
    {
        /// <summary>
        /// NONE is 0 and the rest count up in declaration order; inserting a member renumbers the
        /// later ones.
        /// </summary>
        NONE,
        STARTING,
        PREFORMATIONLAP,
        FORMATIONLAP,
        PRESESSION,
        SESSION,
        SESSIONOVER,
        POSTSESSION,
        RESULTUI
    }
}
