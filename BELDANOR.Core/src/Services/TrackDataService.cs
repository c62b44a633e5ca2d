/*
 * Resolves which track is loaded from two sources and raises NewTrackData with its SharedMemory
 * name. Broadcast track data is converted through TrackInformation.ConvertBroadcastName and raised
 * at once. Telemetry only records the SharedMemory name. A timer, first after 12 s and then every
 * 2 s, raises that name when it differs from the last converted name. Both paths write
 * lastTrackNameConverted under trackNameLock, so the timer's compare-and-set cannot interleave
 * with a broadcast update.
 */
using System;
using System.Threading;

using Serilog;

using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;
using ACCTV.Network.Structs;

namespace BELDANOR.Core.Services;


public sealed class TrackDataService : IDisposable
{
	public event Action<string>? NewTrackData;


	private string? lastTrackNameBroadcast;
	private string? lastTrackNameConverted;
	private string? lastTrackNameSM;
	private readonly Timer checkTick;
	private readonly object trackNameLock = new();

	private readonly BroadcastApiService broadcastApiService;
	private readonly AccDataSourceService accDataService;

	public TrackDataService(AccDataSourceService accDataService, BroadcastApiService broadcastApiService)
	{
		this.broadcastApiService = broadcastApiService;
		this.accDataService = accDataService;
		this.broadcastApiService.OnTrackData += OnTrackData;
		accDataService.TelemetryAccData += Telemetry_AccData;
		checkTick = new Timer(CheckTimerCallback, null, TimeSpan.FromSeconds(12), TimeSpan.FromSeconds(2));
	}

	private void CheckTimerCallback(object? state)
	{
		// Read once into a local so the check and the raised name use the same value even if
		// telemetry updates the field meanwhile.
		string? trackNameSM = lastTrackNameSM;
		if (string.IsNullOrWhiteSpace(trackNameSM))
		{
			return;
		}
		lock (trackNameLock)
		{
			// Example: a broadcast name missing from the converter file leaves an empty converted
			// name, so the next tick sees the SharedMemory name differ and raises it instead.
			if (trackNameSM == lastTrackNameConverted)
			{
				return;
			}
			lastTrackNameConverted = trackNameSM;
		}
		Log.Information("lastTrackNameConverted == lastTrackNameSM !!");

		NewTrackDataEvent(trackNameSM);
	}

	private void Telemetry_AccData(AccData accData)
	{
		if (accData is null)
		{
			return;
		}

		lastTrackNameSM = accData.StaticInfo.Track;
	}

	private void OnTrackData(TrackData trackData)
	{
		Log.Information("Trackname from source: {NameSource}", trackData.TrackName);
		string trackNameConverted = TrackInformation.ConvertBroadcastName(trackData.TrackName);
		lock (trackNameLock)
		{
			lastTrackNameBroadcast = trackData.TrackName;
			lastTrackNameConverted = trackNameConverted;
		}

		NewTrackDataEvent(trackNameConverted);
	}

	public void NewTrackDataEvent(string sharedMemoryTrackName)
	{
		TrackInfo info = TrackInformation.GetTrackInfo(sharedMemoryTrackName);

		// A default TrackInfo means the name is absent from trackinformation.json or the file
		// could not be loaded; subscribers then get "Unknown Track".
		if (info == default)
		{
			Log.Error("Track {Track} not found in Track Information List - please make sure to add track info to D.R.I.V.E by editing trackinformation.json in the application folder", sharedMemoryTrackName);
			NewTrackData?.Invoke("Unknown Track");
			return;
		}

		Log.Information("NewTrackDataEvent invoked.");
		NewTrackData?.Invoke(sharedMemoryTrackName);
	}

	public string GetLastTrackName()
	{
		// The converted name wins over the SharedMemory name, even when conversion produced an
		// empty string.
		if (lastTrackNameConverted is not null)
		{
			return lastTrackNameConverted;
		}
		if (lastTrackNameSM is not null)
		{
			return lastTrackNameSM;
		}
		return "Unknown Track";
	}

	public void Dispose()
	{
		RemoveHandler.RemoveHandlers(ref NewTrackData);
		broadcastApiService.OnTrackData -= OnTrackData;
		accDataService.TelemetryAccData -= Telemetry_AccData;
		checkTick.Dispose();
	}
}
