namespace ACCTV.Network.Structs
{
    /// <summary>
    /// Dimensions of a car model
    /// </summary>
    public readonly struct CarDimensionData
    {
        /// <summary>
        /// Length of the car in millimetres, 0 when unknown
        /// </summary>
        public int Length { get; }

        /// <summary>
        /// default(CarDimensionData) skips this constructor and gives Length 0, the unknown value.
        /// </summary>
        public CarDimensionData(int length)
        {
            Length = length;
        }
    }
}
