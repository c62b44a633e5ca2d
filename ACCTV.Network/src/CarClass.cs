namespace ACCTV.Network
{
    /// <summary>
    /// Class of a car
    /// </summary>
    public enum CarClass
    {
        /// <summary>
        /// GT3 is 0 and each later member is one more; reordering changes the stored numbers.
        /// </summary>
        GT3,
        GT4,
        GT2,
        GTC,
        TCX
    }
}
