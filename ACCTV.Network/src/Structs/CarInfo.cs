namespace ACCTV.Network.Structs
{
    /// <summary>
    /// Entry list data of one car sent by the broadcasting interface
    /// </summary>
    public readonly record struct CarInfo
    {
        /// <summary>
        /// Length and Width here are metres, while CarDimensionData.Length is millimetres: 4.6 m
        /// matches 4600.
        /// </summary>
        public int CarIndex { get; init; }
        public CarClass CarClass { get; init; }
        public int RaceNumber { get; init; }
        /// <summary>
        /// Length of the car in metres
        /// </summary>
        public float Length { get; init; }
        /// <summary>
        /// Width of the car in metres
        /// </summary>
        public float Width { get; init; }
    }
}
