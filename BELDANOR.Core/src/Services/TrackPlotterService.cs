/*
 * Records the player car's path lap by lap and writes each lap as indented JSON to the Desktop.
 * OnAccData keeps the latest 10 Hz snapshot, and Update, driven by the UpdateService base, samples
 * it while enabled. Points are added while speed exceeds 10 km/h, and a drop in the current lap
 * time marks a new lap, which triggers SavePlot. PlottingUpdated reports changes between sampling
 * and not sampling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Newtonsoft.Json;

using Serilog;

using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Services;


public class TrackPlotterService : UpdateService
{
	public event Action<bool>? PlottingUpdated;
	public event Action<List<NetVec3>>? PlotSaved;


	private List<NetVec3> currentVec3Points;
	private AccData? accData;
	private int? prevTime;
	private bool isSaving = false;
	private bool currentState = false;
	private bool enabled = false;
	private readonly AccService accService;

	public TrackPlotterService(AccService accService) : base(10, accService)
	{
		this.accService = accService;
		accService.AccData10Hz += OnAccData;
		currentVec3Points = [];
	}

	protected override void Update(ulong updateId)
	{
		if (!enabled)
		{
			return;
		}

		if(accData is null || accData.IsDefault)
		{
			return;
		}


		bool isPlotting = false;

		// new lap detected
		if (prevTime > accData?.Graphics.iCurrentTime && !isSaving)
		{
			//we have completed a lap
			SavePlot(accData.StaticInfo.Track);
		}

		if (accData?.Physics.SpeedKmh > 10)
		{
			isPlotting = true;

			// The player's coordinates sit at the same index in carCoordinates as playerCarID in
			// carIDs; with no match nothing is added.
			int playerIndex = accData.Graphics.carIDs.ToList().IndexOf(accData.Graphics.playerCarID);

			if (playerIndex != -1)
				currentVec3Points.Add(new NetVec3(accData.Graphics.carCoordinates[playerIndex]));
		}

		if (currentState != isPlotting)
		{
			// on new plot state, broadcast
			currentState = isPlotting;
			PlottingUpdated?.Invoke(currentState);
		}

		prevTime = accData?.Graphics.iCurrentTime;
	}

	private void SavePlot(string trackName)
	{
		isSaving = true;
		// The list is swapped before writing so sampling continues into a fresh list and PlotSaved
		// receives exactly the saved points.
		List<NetVec3> bufferList = currentVec3Points;
		currentVec3Points = [];
		string data = JsonConvert.SerializeObject(bufferList, Newtonsoft.Json.Formatting.Indented);
		string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		File.WriteAllText(Path.Combine(path, $"{trackName}-{DateTime.Now:yyyy-MM-dd-HH-mm-ss-fff}.json"), data);
		isSaving = false;
		PlotSaved?.Invoke(bufferList);
	}

	public void SetState(bool state)
	{
		enabled = state;
		// Toggling either way discards the points gathered so far.
		currentVec3Points?.Clear();
	}

	protected override void OnTurnOff()
	{
		PlottingUpdated?.Invoke(false);
	}

	private void OnAccData(AccData accData)
	{
		this.accData = accData;
	}

	protected override void Dispose(bool isDisposing)
	{
		if (isDisposing)
		{
			accService.AccData10Hz -= OnAccData;
		}
		base.Dispose(isDisposing);
	}
}
