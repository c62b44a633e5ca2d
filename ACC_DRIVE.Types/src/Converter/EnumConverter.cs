/*
 * Returns an enum value's member name in invariant lowercase, so BestLap becomes "bestlap".
 */
using System;

namespace ACC_DRIVE.Types.Converter;

public static class EnumConverter
{
    public static string ConvertToString(Enum endpoint)
    {
        return endpoint.ToString().ToLowerInvariant();
    }
}
