/*
 * Builds a proximity radar around the player from broadcast API car data, with heading and
 * setup-menu state taken from 60 Hz telemetry. Event handlers store car entries, realtime updates
 * and their arrival times in concurrent dictionaries. Update runs on the timer: it drops stale
 * timestamps, finds the player's position, turns every other recent car into the player's local
 * frame and keeps those inside the front, rear and side limits. It then publishes a RadarUpdate
 * whose visibility lingers briefly after the last car leaves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using ACC_DRIVE.Types;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;
using ACCTV.Network;
using ACCTV.Network.Structs;

namespace BELDANOR.Core.Services.Hud;

public class RadarService : UpdateService
{
    public event Action<RadarUpdate>? RadarUpdated;

    /// <summary>
    /// Side limit, compared against the absolute lateral offset; the constructor overwrites the
    /// initial value.
    /// </summary>
    public float RadarOffsetX = -10f;

    public float RadarOffsetFront = 11f;

    /// <summary>
    /// Stored as a negative local Z, so cars behind are compared against this value.
    /// </summary>
    public float RadarOffsetRear = -7.4f;

    private readonly ConcurrentDictionary<int, RadarCar> _radarCars = new ConcurrentDictionary<int, RadarCar>();

    private readonly ConcurrentDictionary<int, RealtimeCarUpdate> _realtimeCarUpdates = new ConcurrentDictionary<int, RealtimeCarUpdate>();

    /// <summary>
    /// Arrival time per car. Update only looks at cars that have an entry here, so removing an
    /// entry takes that car off the radar.
    /// </summary>
    private readonly ConcurrentDictionary<int, DateTime> _lastRealtimeCarUpdates = new ConcurrentDictionary<int, DateTime>();

    private readonly AccService _accService;

    private readonly BroadcastApiService _broadcastApiService;

    private readonly UtcTimeProvider _timeProvider;

    private readonly System.Threading.Timer _cleanupTimer;

    private AccData? _accData;

    private bool _disposed;

    private DateTime _lastVisible;

    private bool _playerCarInPit;
    
    private NetVec3 _playerPosition = default;
    
    private RealtimeUpdate _realtimeUpdate;

    public RadarService(AccService accService, BroadcastApiService broadcastApiService, UtcTimeProvider timeProvider, float dRadarOffsetSides, float dRadarOffsetFront, float dRadarOffsetRear, double ups = 30) : base(1000.0 / ups, accService)
    {
        _accService = accService;
        _accService.AccData60Hz += OnAccData;
        SetRadarOffset(dRadarOffsetFront, dRadarOffsetRear, dRadarOffsetSides);
        _broadcastApiService = broadcastApiService;
        _timeProvider = timeProvider;
        _broadcastApiService.OnRealtimeCarUpdate += OnRealtimeCarUpdate;
        _broadcastApiService.OnRealTimeUpdate += OnRealtimeUpdateReceived;
        _broadcastApiService.OnCarEntryUpdate += OnCarLeaderBoards;
        _broadcastApiService.OnDisconnected += OnDisconnected;
        _cleanupTimer = new System.Threading.Timer(CleanupStaleEntries, null, TimeSpan.FromSeconds(12), TimeSpan.FromSeconds(12));
    }

    private void CleanupStaleEntries(object? state)
    {
    }

    /// <summary>
    /// Each car entry event replaces the car's radar record with a fresh one, and resets its
    /// position and race position to their default values.
    /// </summary>
    private void OnCarLeaderBoards(CarInfo carInfo)
    {
        _radarCars[carInfo.CarIndex] = new RadarCar
        {
            CarId = carInfo.CarIndex,
            Class = carInfo.CarClass,
            RaceNumber = carInfo.RaceNumber,
            Position = default(NetVec3),
            RacePosition = 0,
            Height = carInfo.Length,
            Width = carInfo.Width,
            LastUpdate = _timeProvider.GetUtcNow(),
            IsValidLap = true
        };
    }

    private void OnDisconnected()
    {
    }

    private void OnRealtimeUpdateReceived(RealtimeUpdate realtimeUpdate)
    {
        _realtimeUpdate = realtimeUpdate;
    }

    /// <summary>
    /// The finalizer disposes with isDisposing false, so event unsubscription and timer disposal
    /// are skipped on that path.
    /// </summary>
    ~RadarService()
    {
        Dispose(isDisposing: false);
    }

    protected override void Update(ulong updateId)
    {
        DateTime utcNow = _timeProvider.GetUtcNow();
        CleanupStaleEntries(utcNow);
        List<RadarCar> list = new List<RadarCar>();
        if (_accData == null || _accData.IsDefault)
        {
            RadarUpdated?.Invoke(new RadarUpdate(list, IsVisible: false));
            return;
        }
        float heading = _accData.Physics.Heading;
        int playerCarID = _accData.Graphics.playerCarID;
        bool practiceMode = _realtimeUpdate.SessionType == RaceSessionType.PRACTICE;
        // The player's position comes from its own realtime update, matched by the telemetry
        // playerCarID, not from telemetry coordinates.
        foreach (KeyValuePair<int, RealtimeCarUpdate> realtimeCarUpdate in _realtimeCarUpdates)
        {
            (int carIndex, RealtimeCarUpdate carUpdate) = realtimeCarUpdate;
            if (carIndex == playerCarID)
            {
                _playerCarInPit = carUpdate.CarLocation == CarLocation.PitLane;
                _playerPosition = new NetVec3(carUpdate.WorldPosX, carUpdate.Yaw, carUpdate.WorldPosY);
                break;
            }
        }
        foreach (KeyValuePair<int, DateTime> lastRealtimeCarUpdate in _lastRealtimeCarUpdates)
        {
            int carIndex = lastRealtimeCarUpdate.Key;
            // A car needs an entry from the car entry event and a realtime update before it can
            // show.
            if (carIndex == playerCarID || !_radarCars.ContainsKey(carIndex))
            {
                continue;
            }
            RadarCar radarCar = _radarCars[carIndex];
            if (!_realtimeCarUpdates.ContainsKey(carIndex))
            {
                continue;
            }
            RealtimeCarUpdate carUpdate = _realtimeCarUpdates[carIndex];
            // Cars in the pit lane show only when the player is also in the pit lane.
            if (!_playerCarInPit && carUpdate.CarLocation == CarLocation.PitLane)
            {
                continue;
            }
            NetVec3 carPosition = new NetVec3(carUpdate.WorldPosX, carUpdate.Yaw, carUpdate.WorldPosY);
            NetVec3 relativePoint = BeldaNorMath.GetLocalCoordinate(heading, _playerPosition, carPosition);
            // Keeps cars whose local Z lies between the rear and front limits and whose lateral
            // offset is no more than the side limit. With front 11 and rear -7.4, a car at Z 8
            // shows and one at Z 12 does not.
            if (relativePoint.Z > RadarOffsetFront || relativePoint.Z < RadarOffsetRear || Math.Abs(relativePoint.X) > RadarOffsetX)
            {
                continue;
            }
            float orientation = -BeldaNorMath.RadianToDegree(_accData.Physics.Heading - carUpdate.Yaw);
            float distance = BeldaNorMath.PointDistance(default(NetVec3), relativePoint);
            radarCar.Position = relativePoint;
            radarCar.RacePosition = carUpdate.Position;
            radarCar.Orientation = orientation;
            radarCar.LastUpdate = utcNow;
            radarCar.Distance = distance;
            // A lap counts as valid when there is no current lap, the session is practice, or the
            // lap is not flagged invalid.
            radarCar.IsValidLap = carUpdate.CurrentLap == null || practiceMode || !carUpdate.CurrentLap.IsInvalid;
            list.Add(radarCar);
        }
        bool visible = list.Count != 0 && _accData.Graphics.isSetupMenuVisible == 0;
        if (visible)
        {
            _lastVisible = utcNow;
            RadarUpdated?.Invoke(new RadarUpdate(list, visible));
            return;
        }
        // When no car is shown or the setup menu is open, the radar still reports visible for 1000
        // ms after the last visible frame. At 0.5 s after it, it is still visible; at 1.2 s it is
        // hidden.
        bool hidden = utcNow - _lastVisible > TimeSpan.FromMilliseconds(1000);
        RadarUpdated?.Invoke(hidden ? new RadarUpdate(list, IsVisible: false) : new RadarUpdate(list, IsVisible: true));
    }

    /// <summary>
    /// Collects car indexes whose last update is more than 16 s old, then removes them in a second
    /// pass after the loop.
    /// </summary>
    private void CleanupStaleEntries(DateTime utcNow)
    {
        List<int> list = new List<int>();
        foreach (KeyValuePair<int, DateTime> lastRealtimeCarUpdate in _lastRealtimeCarUpdates)
        {
            (int carIndex, DateTime lastUpdate) = lastRealtimeCarUpdate;
            if (utcNow - lastUpdate > TimeSpan.FromSeconds(16.0))
            {
                list.Add(carIndex);
            }
        }
        foreach (int carIndex in list)
        {
            _lastRealtimeCarUpdates.TryRemove(carIndex, out var _);
        }
    }

    protected override void OnTurnOff()
    {
        RadarUpdated?.Invoke(new RadarUpdate(new List<RadarCar>(), IsVisible: false));
    }

    private void OnRealtimeCarUpdate(RealtimeCarUpdate car)
    {
        _realtimeCarUpdates[car.CarIndex] = car;
        _lastRealtimeCarUpdates[car.CarIndex] = _timeProvider.GetUtcNow();
    }

    private void OnAccData(AccData? accData)
    {
        _accData = accData;
    }

    /// <summary>
    /// The _disposed flag makes repeated calls return early, so the unsubscriptions and timer
    /// disposal run at most once.
    /// </summary>
    protected override void Dispose(bool isDisposing)
    {
        if (_disposed)
        {
            return;
        }
        if (isDisposing)
        {
            _accService.AccData60Hz -= OnAccData;
            _broadcastApiService.OnRealtimeCarUpdate -= OnRealtimeCarUpdate;
            _broadcastApiService.OnRealTimeUpdate -= OnRealtimeUpdateReceived;
            _broadcastApiService.OnCarEntryUpdate -= OnCarLeaderBoards;
            _broadcastApiService.OnDisconnected -= OnDisconnected;
            _cleanupTimer.Dispose();
        }
        _disposed = true;
        base.Dispose(isDisposing);
    }

    private void SetRadarOffset(float dRadarOffsetFront, float dRadarOffsetRear, float dRadarOffsetSides)
    {
        RadarOffsetX = dRadarOffsetSides;
        RadarOffsetFront = dRadarOffsetFront;
        // The rear distance is negated; for example, 7.4 becomes a limit of -7.4 on local Z.
        RadarOffsetRear = -dRadarOffsetRear;
    }
}
