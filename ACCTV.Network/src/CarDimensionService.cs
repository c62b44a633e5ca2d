/*
 * Maps an integer car model ID to a CarDimensionData value through one static switch expression,
 * building a fresh value on every call. IDs that have a listed number pass that number to the
 * constructor. IDs 35 through 49, ID 54 and any ID outside the table, negatives included, get the
 * parameterless constructor instead. The class holds no state, so callers may call it in any order
 * and as often as they like.
 */
using ACCTV.Network.Structs;

namespace ACCTV.Network
{
    /// <summary>
    /// Provides car dimension data by car model ID
    /// </summary>
    public sealed class CarDimensionService
    {
        /// <summary>
        /// Get car dimension data by car model ID
        /// </summary>
        /// <param name="carId">Car model ID</param>
        /// <returns>Dimension data for the selected car, or empty data if unknown</returns>
        public static CarDimensionData GetDimension(int carId)
        {
            // Arms are matched by exact integer value. For example, carId 7 hits its own arm and
            // yields CarDimensionData(4944), while carId 54 sits between numbered arms yet yields
            // the parameterless form, the same result as 62 or -1 reaching the discard arm. To add
            // a model, insert a new arm above the discard; the compiler rejects any arm placed
            // after it, because the discard already matches every value. Changing an existing
            // number alters the data every caller receives for that ID.
            return carId switch
            {
                0 => new CarDimensionData(4623),
                1 => new CarDimensionData(4659),
                2 => new CarDimensionData(4620),
                3 => new CarDimensionData(4498),
                4 => new CarDimensionData(4556),
                5 => new CarDimensionData(4614),
                6 => new CarDimensionData(4832),
                7 => new CarDimensionData(4944),
                8 => new CarDimensionData(4860),
                9 => new CarDimensionData(4546),
                10 => new CarDimensionData(4787),
                11 => new CarDimensionData(4865),
                12 => new CarDimensionData(4427),
                13 => new CarDimensionData(4461),
                14 => new CarDimensionData(4831),
                15 => new CarDimensionData(4845),
                16 => new CarDimensionData(4551),
                17 => new CarDimensionData(4609),
                18 => new CarDimensionData(4441),
                19 => new CarDimensionData(4573),
                20 => new CarDimensionData(4737),
                21 => new CarDimensionData(4612),
                22 => new CarDimensionData(4664),
                23 => new CarDimensionData(4629),
                24 => new CarDimensionData(4633),
                25 => new CarDimensionData(4746),
                26 => new CarDimensionData(4709),
                27 => new CarDimensionData(4485),
                28 => new CarDimensionData(4557),
                29 => new CarDimensionData(4576),
                30 => new CarDimensionData(4953),
                31 => new CarDimensionData(4515),
                32 => new CarDimensionData(4622),
                33 => new CarDimensionData(4606),
                34 => new CarDimensionData(4662),
                35 => new CarDimensionData(),
                36 => new CarDimensionData(),
                37 => new CarDimensionData(),
                38 => new CarDimensionData(),
                39 => new CarDimensionData(),
                40 => new CarDimensionData(),
                41 => new CarDimensionData(),
                42 => new CarDimensionData(),
                43 => new CarDimensionData(),
                44 => new CarDimensionData(),
                45 => new CarDimensionData(),
                46 => new CarDimensionData(),
                47 => new CarDimensionData(),
                48 => new CarDimensionData(),
                49 => new CarDimensionData(),
                50 => new CarDimensionData(4245),
                51 => new CarDimensionData(4518),
                52 => new CarDimensionData(4497),
                53 => new CarDimensionData(4752),
                54 => new CarDimensionData(),
                55 => new CarDimensionData(4862),
                56 => new CarDimensionData(4310),
                57 => new CarDimensionData(4062),
                58 => new CarDimensionData(5015),
                59 => new CarDimensionData(4603),
                60 => new CarDimensionData(4625),
                61 => new CarDimensionData(4436),
                _ => new CarDimensionData()        // unknown car
            };
        }
    }
}
