/*
 * Immutable description of a weather change: start time of day, condition, a visibility flag and a
 * countdown duration in minutes. The constructor adds the duration to the day time to get EndTime,
 * wrapping past midnight. It then classifies the duration as a WeatherCountDownType and logs
 * through Serilog unless the change is immediate. Equality and hashing cover all six properties.
 */
using Serilog;

namespace BELDANOR.Core.Types;

using Enums;
using System;


public readonly struct WeatherInfo : IEquatable<WeatherInfo>
{

    public TimeSpan DayTime { get; init; }
    public TimeSpan EndTime { get; init; }
    public double DurationMinutes { get; init; }
    public bool VisibleAtStartup { get; init; }
    /// <summary>
    /// These initializers do not apply to default(WeatherInfo), whose condition and type are the
    /// enum zero values; the constructor assigns every property anyway.
    /// </summary>
    public WeatherCondition WeatherCondition { get; init; } = WeatherCondition.Dry;
    public WeatherCountDownType Type { get; init; } = WeatherCountDownType.Unknown;

    public WeatherInfo(TimeSpan dayTime, WeatherCondition weatherCondition, bool visibleAtStartup = false, double durationMinutes = 0)
    {
        // For example, 23:55 plus 10 minutes gives 1.00:05:00, which ValidateEndTime turns into
        // 00:05.
        var endTime = dayTime.Add(TimeSpan.FromMinutes(durationMinutes));
        endTime = ValidateEndTime(endTime);

        DayTime = dayTime;
        EndTime = endTime;
        DurationMinutes = durationMinutes;
        VisibleAtStartup = visibleAtStartup;
        WeatherCondition = weatherCondition;
        Type = DetermineDurationType(durationMinutes);
        // Returning here means only durations that do not round to 0 produce a log entry.
        if (Type is WeatherCountDownType.Immediate) return;
        Log.Information("Duration is {Short} minutes, which corresponds to {WeatherCountDownType} ({DayTime})-({EndTime})", durationMinutes, Type, dayTime, endTime);

    }

    private WeatherCountDownType DetermineDurationType(double durationMinutes)
    {
        // Math.Round uses banker's rounding by default, so 4.5 rounds to 4 and 5.5 to 6 (both
        // Unknown), while 5.4 gives FiveMin and 0.4 gives Immediate.
        var roundedMinutes = Math.Round(durationMinutes);
        return roundedMinutes switch
        {
            0 => WeatherCountDownType.Immediate,
            5 => WeatherCountDownType.FiveMin,
            10 => WeatherCountDownType.TenMin,
            _ => WeatherCountDownType.Unknown
        };
    }

    private static TimeSpan ValidateEndTime(TimeSpan endTime)
    {
        // Only one day is removed, so a sum of 48 hours or more still has Days above 0, and
        // negative spans keep Days at 0 or below and pass through unchanged.
        if (endTime.Days > 0)
        {
            return endTime - new TimeSpan(1, 0, 0, 0);
        }
        return endTime;
    }

    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        
        builder.Append($"{nameof(WeatherInfo)} {{ ");
        
        if (PrintMembers(builder))
            builder.Append(' ');
        
        builder.Append('}');
        
        return builder.ToString();
    }

    private bool PrintMembers(System.Text.StringBuilder builder)
    {
        builder.Append($"{ nameof(DayTime) } = { DayTime }");
        builder.Append($", { nameof(EndTime) } = { EndTime }");
        builder.Append($", { nameof(DurationMinutes) } = { DurationMinutes }");
        builder.Append($", { nameof(VisibleAtStartup) } = { VisibleAtStartup }");
        builder.Append($", { nameof(WeatherCondition) } = { WeatherCondition }");
        builder.Append($", { nameof(Type) } = { Type }");
        
        return true;
    }

    public static bool operator !=(WeatherInfo left, WeatherInfo right) => !(left == right);

    public static bool operator ==(WeatherInfo left, WeatherInfo right) => left.Equals(right);

    public override int GetHashCode()
    {
        var hashCode = DayTime.GetHashCode();
        // Multiplying by a fixed constant before each addition makes member order matter; overflow
        // wraps in the default unchecked context.
        hashCode = hashCode * -1521134295 + EndTime.GetHashCode();
        hashCode = hashCode * -1521134295 + DurationMinutes.GetHashCode();
        hashCode = hashCode * -1521134295 + VisibleAtStartup.GetHashCode();
        hashCode = hashCode * -1521134295 + WeatherCondition.GetHashCode();
        hashCode = hashCode * -1521134295 + Type.GetHashCode();
        return hashCode;
    }

    public override bool Equals(object? obj) => obj is WeatherInfo other && Equals(other);

    public bool Equals(WeatherInfo other) =>
        DayTime.Equals(other.DayTime)
        && EndTime.Equals(other.EndTime)
        && DurationMinutes.Equals(other.DurationMinutes)
        && VisibleAtStartup == other.VisibleAtStartup
        && WeatherCondition == other.WeatherCondition
        && Type == other.Type;
}
