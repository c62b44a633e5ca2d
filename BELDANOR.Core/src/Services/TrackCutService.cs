/*
 * Turns track-limit information from two feeds into TrackCut and BoxThisLap events. Telemetry
 * snapshots carry a warning count, which is raised as TrackCut each time it changes outside the
 * pit lane. Log lines matched against the regex patterns registered in the constructor give a
 * cut-time delta with a count, and a warning line with a penalties figure. The count from the
 * delta line is reused when a warning line reports exactly one penalty as BoxThisLap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

using Serilog;

using BELDANOR.Core.Enums;
using BELDANOR.Core.Types;

namespace BELDANOR.Core.Services;


public class TrackCutService : IDisposable
{
	public event Action<TrackCutData>? TrackCut;
	public event Action<TrackCutData>? BoxThisLap;

	private bool disposed = false;
	private byte SMwarning = 0;
	private readonly IKunosLogService kunosLogService;
	private readonly AccDataSourceService accDataSourceService;
	private readonly InGameService inGameService;
	// needed for race log (not shared memory)
	private int previousWarningCount = 0;

	private void OnTelemetryAccData(AccData accData)
	{
		if (!accData.IsRemote)
		{
			return;
		}

		// track limits do not work in pitlane
		if (accData.Graphics.isInPitLane == 1)
		{
			return;
		}

		byte warningCount = accData.Custom.TrackLimitWarnings;
		// Only a change in the count is reported, so repeated snapshots with the same value raise
		// nothing.
		if (SMwarning == warningCount)
		{
			return;
		}

		SMwarning = warningCount;

		// The last argument is -1 here and in EventTrigger; only EventBoxThisLap passes a penalty
		// figure there.
		TrackCutData trackCutData = new(warningCount, accData.Custom.TimeGained, -1);
		Log.Information("SharedMemory Trackcut {WarningCount}x, Timegain: {TimeGain:0.000}s", trackCutData.WarningCount, trackCutData.TimeGain);

		TrackCut?.Invoke(trackCutData);
	}


	public TrackCutService(AccDataSourceService accDataSourceService, InGameService inGameService, IKunosLogService kunosLogService)
	{
		this.kunosLogService = kunosLogService;
		this.accDataSourceService = accDataSourceService;
		this.inGameService = inGameService;
		accDataSourceService.TelemetryAccData += OnTelemetryAccData;

		// Capture groups matter downstream: group 2 of the Warning pattern holds the penalties
		// figure, and CutTimeDelta captures sign, value and the two numbers of "(n/m)" as groups 1
		// to 4.
		var pattern = new Dictionary<KunosLogType, string>()
		{
			{ KunosLogType.Warning, @"Server>CameraOnBoard>CameraBase>KunosLogWarning>TRACK LIMITS!.+?(\w+)\s+T:(?:[0-9]+)\s*(?:.+)LIMIT WARNINGS:...[0-9]+.*PENALTIES:...([0-9]+)" },
			{ KunosLogType.CutTime, @"Server>CameraOnBoard>CameraBase>KunosLogWarning> TRACK LIMITS!.*? TIME:.....(0\.[0-9]+)." },
			{ KunosLogType.CutTimeDelta, @"Server>\[RACE LOGGING\] ...Cut time (\+|-)(\d\.\d\d\d) penalty added \((\d+)/(\d+)\).*" },
		};

		this.kunosLogService.AddPattern(pattern);
		this.kunosLogService.Match += OnKunosLogMessage;
		inGameService.NotInGame += OnNotInGame;
	}



	private void OnNotInGame()
	{
		// After leaving the game the stored count is 50, so the first snapshot back in game with
		// any other count raises TrackCut again.
		SMwarning = 50;
	}

	private void OnKunosLogMessage(KunosLogMatch match)
	{
		switch (match?.Type)
		{
			case KunosLogType.CutTimeDelta:
				TrackCutData? trackCutData = EventTrigger(match);
				if (trackCutData is null)
				{
					return;
				}
				TrackCut?.Invoke(trackCutData);
				break;
			case KunosLogType.Warning:
				{
					TrackCutData? data = EventBoxThisLap(match);
					if (data is not null)
					{
						BoxThisLap?.Invoke(data);
					}
					break;
				}
		}
	}

	private TrackCutData? EventTrigger(KunosLogMatch? match)
	{
		// Sign and digits are joined and parsed with the en-US culture so the dot is the decimal
		// separator, e.g. "-" and "0.250" give -0.25.
		float delta = Convert.ToSingle(match?.Match?.Groups[1].Value + match?.Match?.Groups[2].Value, new CultureInfo("en-US"));

		// The first number of "(n/m)" is subtracted from 3: "(1/3)" gives 2 and "(3/3)" gives 0.
		// The result is kept in previousWarningCount for EventBoxThisLap.
		int carFollows = 3 - Convert.ToInt32(match?.Match?.Groups[3].Value);
		string fromStart = "from";
		if (carFollows == 4)
		{
			fromStart = "start";
		}

		Log.Information($"{fromStart} Car follows in {carFollows} laps behind the Safety Car, estimated penalty delta time: {delta}s.");
		previousWarningCount = carFollows;

		return new(carFollows, delta, -1);
	}

	private TrackCutData? EventBoxThisLap(KunosLogMatch? match)
	{
		int carBoxesThisLap = Convert.ToInt32(match?.Match?.Groups[2].Value);

		Log.Information($"Car boxing: {carBoxesThisLap}.");

		// Only a penalties figure of exactly 1 produces an event; any other value is logged and
		// dropped.
		if (carBoxesThisLap != 1)
		{
			return null;
		}

		return new(previousWarningCount, 0, carBoxesThisLap); // dummy Time Delta
	}




	~TrackCutService()
	{
		Dispose(disposing: false);
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The finalizer path only sets the flag; handlers are detached only by an explicit Dispose
	/// call.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				kunosLogService.Match -= OnKunosLogMessage;
				accDataSourceService.TelemetryAccData -= OnTelemetryAccData;
				inGameService.NotInGame -= OnNotInGame;
			}

			disposed = true;
		}
	}
}
