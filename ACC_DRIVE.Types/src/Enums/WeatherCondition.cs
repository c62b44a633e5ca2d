/*
 * Lists weather states; Unknown is 0, so it is the default value of an unset field.
 */
namespace ACC_DRIVE.Types.Enums
{
    public enum WeatherCondition
    {
        Unknown,
        VerySunnyCloud,
        DoubleCloud,
        MoonCloud,
        Drizzle,
        LightRain,
        MediumRain,
        HeavyRain,
        ThunderStorm

    }
}
