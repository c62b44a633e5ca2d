using System;
using System.IO;
using System.Net;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Helpers;

namespace BELDANOR.Core.Types.Net;

/// <summary>
/// Represents an individual weather forecast entry.
/// </summary>
public readonly record struct WeatherForecast : IMessage
{
  // Implement Interface IMessage
  MessageType IMessage.Type => MessageType.WeatherInfo;

  /// <summary>
  /// Gets the in-game day time at which this forecast starts.
  /// </summary>
  public TimeSpan DayTime { get; init; }
  /// <summary>
  /// Gets the forecasted weather condition once active.
  /// </summary>
  public WeatherCondition WeatherCondition { get; init; }
  /// <summary>
  /// Gets a value indicating whether the forecast should be visible as an upcoming forecast at startup.
  /// </summary>
  public bool VisibleAtStartup { get; init; }
  /// <summary>
  /// Gets the transition duration of this forecast in minutes.
  /// </summary>
  public double DurationMinutes { get; init; }

  /// <inheritdoc/>
  public static WeatherForecast FromNetBytes(BinaryReader br) => new WeatherForecast()
  {
    // Network data is big-endian.
    DayTime = TimeSpan.FromTicks(IPAddress.HostToNetworkOrder(br.ReadInt64())),
    WeatherCondition = (WeatherCondition) br.ReadByte(),
    VisibleAtStartup = br.ReadBoolean(),
    DurationMinutes = NetHelpers.ReadDouble(br)
  };

  /// <inheritdoc/>
  public void ToNetBytes(BinaryWriter bw)
  {
    // Serialize TimeSpan as Int64 ticks.
    bw.Write(IPAddress.HostToNetworkOrder(DayTime.Ticks));
    // Field order must match FromNetBytes: ticks, condition byte, visibility flag, then duration.
    bw.Write((byte) WeatherCondition);
    // The condition travels as one byte, so its values must lie between 0 and 255. The reader
    // casts any byte without checking it.
    bw.Write(VisibleAtStartup);
    // Serialize double in network byte order.
    NetHelpers.WriteDouble(bw, DurationMinutes);
  }
}
