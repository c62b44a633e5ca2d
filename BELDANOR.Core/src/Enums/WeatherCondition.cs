/*
 * Enums for weather states and weather countdown kinds.
 */
namespace BELDANOR.Core.Enums
{
    public enum WeatherCondition
    {
        Unknown = 0,
        VerySunnyCloud = 1,
        DoubleCloud = 2,
        MoonCloud = 3,
        Drizzle = 4,
        LightRain = 5,
        MediumRain = 6,
        HeavyRain = 7,
        ThunderStorm = 8,
        /// <summary>
        /// Dry has no explicit value, so it becomes 9, one past ThunderStorm.
        /// </summary>
        Dry,
    }

    public enum WeatherCountDownType
    {
        None,
        ZeroMin,
        TenMin,
        ThirtyMin,
        Unknown,
        Immediate,
        FiveMin,
    }
}
