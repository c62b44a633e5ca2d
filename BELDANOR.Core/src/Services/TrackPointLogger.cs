/*
 * Locates the player car relative to stored track-edge polylines and reports the result through
 * PositionUpdated. A 1 Hz data handler keeps the latest graphics and static info. When the track
 * name changes, it loads left, right and center point lists from JSON files under the application
 * folder, and starts a 100 ms timer only if all three loaded. Each tick finds the player's
 * coordinates and passes them to CheckTrackPosition2, which measures the car against the center
 * line and the edges at that spot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using Newtonsoft.Json;

using Serilog;

using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Services;


public class TrackPositionEventArgs : EventArgs
{
	public int PositionSign { get; init; }
	public float Distance { get; init; }
	public float DistanceL { get; init; }
	public float DistanceR { get; init; }
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public readonly record struct TrackPosition
{
	public int PositionSign { get; init; }
	public float Distance { get; init; }
	public float DistanceL { get; init; }
	public float DistanceR { get; init; }
	public float OrientationRad { get; init; }

	public TrackPosition(int sign, float distance, float distanceL, float distanceR, float orientation = 0)
	{
		PositionSign = sign;
		Distance = distance;
		DistanceL = distanceL;
		DistanceR = distanceR;
		OrientationRad = orientation;
	}
};

public sealed class TrackPointLogger : IDisposable
{
	/// <summary>
	/// Scale of the track-edge point files
	/// </summary>
	public const double Multiplier = 1;

	public event EventHandler<TrackPositionEventArgs>? PositionUpdated;

	private readonly AccService acc;
	private readonly System.Timers.Timer timer;

	private string? currentTrackName;

	public string TrackLoaded { get; private set; } = "";

	private List<NetVec3>? currentTrackPointsLeft;
	private List<NetVec3>? currentTrackPointsRight;
	private List<NetVec3>? currentTrackPointsCenter;
	private AssettoCorsaSharedMemory.Graphics accGraphics;
	private AssettoCorsaSharedMemory.StaticInfo accStatic;


	public TrackPointLogger(AccService acc)
	{
		this.acc = acc;
		this.acc.AccData1Hz += OnAccData;
		timer = new System.Timers.Timer(100);
		timer.Elapsed += OnTimerTick;
	}

	public void Start()
	{
		timer.Start();
	}
	public void Stop()
	{
		timer.Stop();
	}

	private void OnTimerTick(object? source, System.Timers.ElapsedEventArgs e)
	{
		// carIDs is null until the first data arrives; positions are only computed while the
		// session status is live.
		if (accGraphics.carIDs is null || accGraphics.Status != AssettoCorsaSharedMemory.AC_STATUS.AC_LIVE)
		{
			return;
		}

		int playerIndex = accGraphics.carIDs.ToList().IndexOf(accGraphics.playerCarID);
		if (playerIndex < 0)
		{
			return;
		}

		// The returned position is discarded here; the event raised inside CheckTrackPosition2 is
		// the tick's output.
		CheckTrackPosition2(new NetVec3(accGraphics.carCoordinates[playerIndex]));
	}

	public TrackPosition CheckTrackPosition2(NetVec3 point)
	{
		if (currentTrackPointsLeft is null || currentTrackPointsRight is null || currentTrackPointsCenter is null)
		{
			return default;
		}

		if (currentTrackPointsLeft.Count == 0)
		{
			return default;
		}

		var (centerPositionPoint, distanceCenter, positionSign, centerOrientationRad) = GetClosestSegmentData(point, currentTrackPointsCenter);
		// The edge distances are measured from the nearest center point, not from the car, so they
		// give the track's extent to each side at that spot.
		var (_, distanceLeft, _, _) = GetClosestSegmentData(centerPositionPoint, currentTrackPointsLeft);
		var (_, distanceRight, _, _) = GetClosestSegmentData(centerPositionPoint, currentTrackPointsRight);

		TriggerEvent(positionSign, distanceCenter, distanceLeft, distanceRight);
		return new TrackPosition(positionSign, distanceCenter, distanceLeft, distanceRight, centerOrientationRad);
	}

	/// <summary>
	/// Returns the nearest vertex, the distance from the point to the segment joining that vertex
	/// and its predecessor, the side of that segment the point lies on, and the segment's heading.
	/// </summary>
	private static (NetVec3 ClosestPoint, float DistanceToSegment, int SignOfPosition, float OrientationRad) GetClosestSegmentData(NetVec3 point, IReadOnlyList<NetVec3> trackPoints)
	{
		//find closest line segment on track
		var nearestDistance = float.MaxValue;
		var closestPointIndex = -1;

		// A linear scan over every vertex; on ties the first index is kept because only a strictly
		// smaller distance replaces it.
		for (var i = 0; i < trackPoints.Count; i++)
		{
			var distance = BeldaNorMath.PointDistance(trackPoints[i], point);
			if (distance >= nearestDistance)
			{
				continue;
			}
			closestPointIndex = i;
			nearestDistance = distance;
		}

		var closestPoint = trackPoints[closestPointIndex];
		// Index 0 wraps to the last point, treating the list as a closed loop.
		var previousIndex = closestPointIndex == 0 ? trackPoints.Count - 1 : closestPointIndex - 1;
		var previousPoint = trackPoints[previousIndex];
		// Sign of the 2D cross product in the X-Z plane. Example: closest (X 0, Z 0) and previous
		// (1, 0): a point at Z 2 gives 1·2 − 0·0 = 2, sign +1; at Z −2 the sign is −1; a point on
		// the line gives 0.
		int signOfPosition = Math.Sign((previousPoint.X - closestPoint.X) * (point.Z - closestPoint.Z) - (previousPoint.Z - closestPoint.Z) * (point.X - closestPoint.X));

		var distanceToSegment = BeldaNorMath.DistanceToSegment(closestPoint, previousPoint, point);
		var trackOrientationRad = ComputeTrackOrientation(closestPoint, previousPoint);
		return (closestPoint, distanceToSegment, signOfPosition, trackOrientationRad);
	}

	public static float ComputeTrackOrientation(NetVec3 trackPointA, NetVec3 trackPointB)
	{
		// Height is dropped; the heading is −atan2(dx, dz) of the vector from B to A. Example: A −
		// B = (0, 0, 1) gives 0, and (1, 0, 0) gives −π/2.
		var tangent = new NetVec3(trackPointA.X - trackPointB.X, 0, trackPointA.Z - trackPointB.Z);
		return (float)-Math.Atan2(tangent.X, tangent.Z);
	}

	private void TriggerEvent(int positionSign, float distanceCenter, float distanceLeft, float distanceRight)
	{
		var eventArgs = new TrackPositionEventArgs
		{
			PositionSign = positionSign,
			Distance = distanceCenter,
			DistanceL = distanceLeft,
			DistanceR = distanceRight,
		};
		PositionUpdated?.Invoke(this, eventArgs);
	}

	private void LoadTrackPoints(string trackName)
	{
		Log.Information("Loading track {TrackName}", trackName);

		string? appFolder = Path.GetDirectoryName(Environment.ProcessPath);

		if (appFolder is null)
		{
			throw new Exception("The folder of the application could not be located, looking for track information failed");
		}
		// Files are read from "Third Party/track points/<track>/" next to the executable and are
		// named as the track name plus the FileTypes suffix for each line.
		string trackFolder = Path.Combine(appFolder, "Third Party", "track points", trackName);

		string leftPointPath = Path.Combine(trackFolder, $"{trackName}{FileTypes.TrackPointsLeft}");
		string rightPointPath = Path.Combine(trackFolder, $"{trackName}{FileTypes.TrackPointsRight}");
		string centerPointPath = Path.Combine(trackFolder, $"{trackName}{FileTypes.TrackPointsCenter}");
		currentTrackPointsLeft = GetTrackPoints(leftPointPath);
		currentTrackPointsRight = GetTrackPoints(rightPointPath);
		currentTrackPointsCenter = GetTrackPoints(centerPointPath);
	}

	private static List<NetVec3>? GetTrackPoints(string filePath)
	{
		if (File.Exists(filePath))
		{
			var json = File.ReadAllText(filePath);
			return JsonConvert.DeserializeObject<List<NetVec3>>(json);
		}

		// A missing file yields null, which keeps the timer stopped in OnAccData.
		return null;
	}

	private void OnAccData(AccData accData)
	{
		accStatic = accData.StaticInfo;
		accGraphics = accData.Graphics;

		// An empty name or the already loaded track skips reloading; the snapshots above are still
		// refreshed.
		if (accStatic.Track == "" || accStatic.Track == currentTrackName)
		{
			return;
		}
		currentTrackName = accStatic.Track;

		// The timer stays stopped if any list fails to load. TrackLoaded then keeps the previous
		// name, and because currentTrackName is already updated, the same track is not retried
		// until another name is seen.
		timer.Stop();
		LoadTrackPoints(currentTrackName);
		if (currentTrackPointsLeft is null || currentTrackPointsRight is null || currentTrackPointsCenter is null)
		{
			Log.Information("No track points for track found .");
			return;
		}

		timer.Start();

		TrackLoaded = currentTrackName;
	}

	public void Dispose()
	{
		acc.AccData1Hz -= OnAccData;
		timer.Dispose();
	}
}
