namespace ACCTV.Datatypes.Network
{
    /// <summary>
    /// A lap of a car sent by the broadcasting interface
    /// </summary>
    public class LapInfo
    {
        /// <summary>
        /// Init-only: a lap's validity is fixed when it is created.
        /// </summary>
        public bool IsInvalid { get; init; }
    }
}
