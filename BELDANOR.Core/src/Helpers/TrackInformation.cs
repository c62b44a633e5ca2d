using System.Collections.Generic;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Helpers;
using Serilog;
using static BELDANOR.Core.Helpers.Json;

namespace BELDANOR.Core.Helpers;


/// <summary>
/// The default value (null name, length 0) stands for an unknown track.
/// </summary>
public record struct TrackInfo(string Name, int Length, PitLaneSide PitLanePosition);

public static class TrackInformation
{
	/// <summary>
	/// Number of speed-history slots: one for each (int)(spline * AssettoCorsaTicksPerSecond) of a spline from 0 to 1
	/// </summary>
	public const int Max = TimeHelpers.AssettoCorsaTicksPerSecond + 1;
	private static Dictionary<string, TrackInfo>? trackInformation;
	private static Dictionary<string, string>? trackNameConverter;

	/// <summary>
	/// Gets track info from a Sharedmemory track name. Name is case insensative.
	/// </summary>
	/// <param name="track"></param>
	/// <returns></returns>
	public static TrackInfo GetTrackInfo(string track)
	{
		// Loaded on the first call. While the file is missing the field stays null, so every call
		// tries again.
		trackInformation ??= Load<Dictionary<string, TrackInfo>>("trackinformation.json");
		if (trackInformation is null)
		{
			Log.Error("trackinformation.json not found in folder, lap will be attributed to Unknown Track");
			return default(TrackInfo);
		}
		// Keys in the file must be lower case to match.
		var trackKey = track.ToLower();
		if (trackInformation.ContainsKey(trackKey))
		{
			return trackInformation[trackKey];
		}

		// A name not found in the file also gives default, but without a log entry.
		return default;
	}

	/// <summary>
	/// Converts track short names received from broadcast into SharedMemory track names
	/// </summary>
	/// <param name="name">Track name passed from broadcast</param>
	/// <returns>Returns the converted track name, or an empty string if it is not found</returns>
	public static string ConvertBroadcastName(string name)
	{
		// Unlike GetTrackInfo, this lookup is case-sensitive. It retries loading on every call
		// while the file is missing.
		trackNameConverter ??= Load<Dictionary<string, string>>("TrackNameConverter.json");
		if (trackNameConverter != null)
		{
			return trackNameConverter.ContainsKey(name) ? trackNameConverter[name] : string.Empty;
		}
		else
		{
			Log.Error("'TrackNameConverter.json' not found in folder, track name and length info from broadcast cannot be transformed into SharedMemory format");
			return string.Empty;
		}
	}
}
