/*
 * Turns ACC telemetry into pit-lane HUD updates for the player car. The work happens in
 * OnAllAccData, which runs on each telemetry frame; the timer-driven Update does nothing. The
 * first frame that has a track name fixes the pit box at the car's position and heading at that
 * moment. While the car is in the pit lane, each frame publishes a PitInfoUpdate with distance,
 * angle and local offset to the box, top speed, a rate-limited pit limiter prompt and a stop
 * countdown. Broadcast events keep the focused car's latest realtime update, and network strategy
 * messages feed the pit time calculation for remote data.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using ACC_DRIVE.Types;
using AssettoCorsaSharedMemory;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Services.Networking;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;
using ACCTV.Network;
using ACCTV.Network.Structs;
using Serilog;

namespace BELDANOR.Core.Services.Hud
{
    public class PitInfoService : UpdateService
    {
        public event Action<PitInfoUpdate>? PitInfoUpdated;

        public event Action<Key1>? PitLimiterKey;

        private readonly AccService _accService;

        private readonly AccDataSourceService _accDataSourceService;

        private readonly NetClient _netClient;

        private readonly BroadcastApiService _broadcastApiService;

        private readonly UtcTimeProvider _timeProvider;

        private AccData? _accData;

        private float _maxSpeed;

        private string? _trackName;

        private float _boxHeading = 0;

        private NetVec3 _boxPosition = default;

        private bool _inPitlane = false;

        /// <summary>
        /// Remaining stop time, kept between frames so ShowPitCountdown can return the last value
        /// when it is not counting.
        /// </summary>
        private TimeSpan _pitCountDown = TimeSpan.Zero;

        /// <summary>
        /// Packet id at which EnablePitLimiter last returned true, used to space out repeated
        /// prompts.
        /// </summary>
        private int _pitLimiterCount;

        /// <summary>
        /// Latest realtime update for the focused car only; it supplies the pit-entry flag.
        /// </summary>
        private RealtimeCarUpdate _realtimeCarUpdate;

        private int _realtimeCarUpdateIndex = -1;

        /// <summary>
        /// UTC moment when the computed stop time runs out.
        /// </summary>
        private DateTime _enableTimer = DateTime.MinValue;

        /// <summary>
        /// _calculatePitting is true while a countdown runs; _completedPitCalc blocks a new
        /// countdown until the car leaves the pit lane.
        /// </summary>
        private bool _calculatePitting = false;

        private bool _completedPitCalc = false;

        private int _enablePitLimiterDistCount = 0;

        private Strategy? _strategy;
        
        /// <summary>
        /// ups is updates per second and becomes the base interval in milliseconds; for example, 30
        /// gives 1000 / 30 ≈ 33.3 ms.
        /// </summary>
        public PitInfoService(AccDataSourceService accDataSourceService, AccService accService, NetClient netClient, BroadcastApiService broadcastApiService, UtcTimeProvider timeProvider, double ups = 30) : base(1000.0 / ups, accService)
        {
            _accService = accService;
            _accDataSourceService = accDataSourceService;
            _netClient = netClient;
            _broadcastApiService = broadcastApiService;
            _timeProvider = timeProvider;
            accDataSourceService.TelemetryAccData += OnAllAccData;
            netClient.StrategyReceived += OnStrategy;
            _broadcastApiService.OnRealTimeUpdate += OnRealTimeUpdateReceived;

            _broadcastApiService.OnRealtimeCarUpdate += OnRealtimeCarUpdate;
        }

        private void OnStrategy(object? sender, StrategyEventArgs args)
        {
            _strategy = args.Strategy;
        }

        private void OnAllAccData(AccData? data)
        {
            _accData = data;

            // Missing or default data publishes an empty update, so the HUD clears instead of
            // showing stale pit info.
            if (_accData == null || _accData.IsDefault)
            {
                PitInfoUpdated?.Invoke(new PitInfoUpdate());
                return;
            }

            Graphics graphics = _accData.Graphics;
            Physics physics = _accData.Physics;
            if (_accData.StaticInfo.Track == null)
            {
                return;
            }

            string track = _accData.StaticInfo.Track;
            if (graphics.carIDs == null)
            {
                return;
            }

            // The player's slot in carIDs selects its coordinates; when the id is not found, or
            // the data is remote, slot 0 is used instead.
            int playerCarIndex = graphics.carIDs.ToList().IndexOf(graphics.playerCarID);
            NetVec3 position = (playerCarIndex == -1 || _accData.IsRemote) ? new NetVec3(graphics.carCoordinates[0]) : new NetVec3(graphics.carCoordinates[playerCarIndex]);
            float heading = physics.Heading;
            // Runs only once per track name; Reset sets the name back to null so the box is
            // captured again from the next frame.
            if (_trackName == null)
            {
                Log.Information("Setting initial Track!");
                _trackName = track;
                SetupPitBox(position, heading, track);
            }

            bool currentlyInPitlane = (graphics.isInPitLane == 1);
            bool pitEntry = _realtimeCarUpdate.CarLocation == CarLocation.PitEntry;
            // On leaving the pit lane the countdown lock and top speed are cleared and an empty
            // update is sent; later frames then stop at the pit-lane check below.
            if (!currentlyInPitlane && _inPitlane)
            {
                Log.Information("Exiting pit lane");
                _inPitlane = false;
                _completedPitCalc = false;
                PitInfoUpdated?.Invoke(new PitInfoUpdate());
                _maxSpeed = 0;
            }

            if (currentlyInPitlane && !_inPitlane)
            {
                Log.Information("Entering pit lane");
                _inPitlane = true;
            }

            if (!_inPitlane)
            {
                return;
            }

            float speedKmh = physics.SpeedKmh;
            if (speedKmh > _maxSpeed)
            {
                _maxSpeed = speedKmh;
            }

            bool isEngineRunning = physics.isEngineRunning == 1;
            bool isPitting = false;
            NetVec3 localCoordinate = BeldaNorMath.GetLocalCoordinate(_boxHeading, _boxPosition, position);
            float distance = BeldaNorMath.PointDistance(_boxPosition, position);
            // The value flips to 1 below 13 and to 0 above 13. At exactly 13.0 the previous value
            // stays, so 12 gives 1, 14 gives 0 and 13 leaves it unchanged.
            _enablePitLimiterDistCount = distance switch
            {
                < 13.0f when _enablePitLimiterDistCount != 1 => 1,
                > 13.0f when _enablePitLimiterDistCount != 0 => 0,
                _ => _enablePitLimiterDistCount,
            };

            TimeSpan pitCountdown = ShowPitCountdown(speedKmh, position, isEngineRunning, distance);
            PitInfoUpdated?.Invoke(new PitInfoUpdate
            {
                IsInPitEntry = pitEntry,
                IsInPitLane = currentlyInPitlane,
                MaxSpeed = _maxSpeed,
                IsPitting = isPitting,
                DistanceToBox = BeldaNorMath.PointDistance(_boxPosition, position),
                AngleToBox = BeldaNorMath.RadianToDegree(_boxHeading - heading),
                EnablePitLimiter = EnablePitLimiter(_accData),
                RelativeDistanceToBox = localCoordinate,
				PitCountDown = pitCountdown
            });
        }

        /// <summary>
        /// A three-state countdown. Idle becomes counting when the car is within 14 of the box,
        /// under 60 km/h, with the engine off and its Y more than 10 above the box's Y. Counting
        /// ends when speed goes over 60 or the timer expires. Either way it is marked completed,
        /// which blocks a restart until the car exits the pit lane.
        /// </summary>
        private TimeSpan ShowPitCountdown(float currentKph, NetVec3 playerCoord, bool isEngineRunning, float distance)
        {
			if (!_calculatePitting && !_completedPitCalc && distance < 14 && currentKph < 60 && playerCoord.Y - _boxPosition.Y > 10 &&
                !isEngineRunning)
			{
                Log.Information("Computing Pit Finished");
                if (_accData == null) return _pitCountDown;
                // Remote data also needs the strategy received from the network client to compute
                // the stop time, given in seconds.
                float pitTime = _accData.IsRemote ? PitTimeCalculator.CalculatePitTime(_accData, _strategy) : PitTimeCalculator.CalculatePitTime(_accData);
                _enableTimer = _timeProvider.GetUtcNow() + TimeSpan.FromSeconds(pitTime);
                _calculatePitting = true;
            }

            if (_calculatePitting && currentKph > 60)
            {
				Log.Information("Reset Timer");
                _calculatePitting = false;
                _completedPitCalc = true;
                _pitCountDown = TimeSpan.Zero;
            }
            if (!_calculatePitting)
            {
                return _pitCountDown;
            }

            // With a 25 s pit time, 10 s after the start this gives 15 s; it returns the time left
            // until the value drops to zero or below.
            _pitCountDown = _enableTimer - _timeProvider.GetUtcNow();
            if (_pitCountDown.TotalMilliseconds > 0)
            {
                return _pitCountDown;
            }

            _pitCountDown = TimeSpan.Zero;
            _calculatePitting = false;
            _completedPitCalc = true;
            return _pitCountDown;
        }

        /// <summary>
        /// Reads the game's controls.json from local application data and returns the first race
        /// command bound to TTCC_PITLIMITER. If the file can't be loaded or has no such entry, it
        /// returns Alt+P. Every path raises PitLimiterKey with the key it returns.
        /// </summary>
        public Key1 FindPitLimiterKey()
        {
            ACCControls? accControls = Json.Load<ACCControls>(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assetto Corsa Competizione\\Customs\\Controls\\controls.json"));

            var noneKey = new Key1
            {
                bAlt = true,
                key = "P",
                bCmd = false,
                bCtrl = false,
                bShift = false
            };

            if (accControls == null)
            {
                PitLimiterKey?.Invoke(noneKey);
                return noneKey;
            }

            Racecommandbuttonlist1[] raceCommandButtonList = accControls.keyboardSettings.raceCommandButtonList;
            foreach (Racecommandbuttonlist1 raceCommandButton in raceCommandButtonList)
            {
                if (raceCommandButton.actionType != "TTCC_PITLIMITER")
                {
                    continue;
                }
                Log.Information("Key Found!: " + raceCommandButton.key.key);
                PitLimiterKey?.Invoke(raceCommandButton.key);
                return raceCommandButton.key;
            }
            PitLimiterKey?.Invoke(noneKey);
            Log.Information("Key Not Found!!");
            return noneKey;
        }

        private void SetupPitBox(NetVec3 boxPosition, float boxYaw, string trackName)
        {
            Log.Information("Setting up pitbox!");
            _boxPosition = boxPosition;
            // An unknown track only logs an error and goes on with the default TrackInfo and its
            // pit lane position.
            TrackInfo trackInfo = TrackInformation.GetTrackInfo(trackName.ToLower());
            if (trackInfo == default(TrackInfo))
            {
                Log.Error("Track {Track} not found", trackName.ToLower());
            }
            int pitLaneSide = (int)trackInfo.PitLanePosition;
            // In race sessions the raw yaw is kept. Otherwise the yaw is turned 45° per
            // pit-lane-side unit and clamped to the pi range; for example, side 1 and yaw 0 give
            // π/4 ≈ 0.785 rad.
            _boxHeading = ((_accData?.Graphics.session == AC_SESSION_TYPE.AC_RACE) ? boxYaw : BeldaNorMath.ClampToPi(boxYaw + pitLaneSide * 45f * MathF.PI / 180f));
            Log.Information("boxPosition: {BoxPosition} and boxHeading {BoxHeading}", _boxPosition, _boxHeading);
        }

        private bool EnablePitLimiter(AccData accData)
        {
            int packetId = accData.Physics.PacketId;
            // Returns true only when the limiter is off, the car is in the pit lane and at least
            // 56 packets have passed since the last true. If the last true was at packet 1000, the
            // next can come at 1056.
            bool enable = accData.Physics.PitLimiterOn == 0 && accData.Graphics.isInPitLane == 1 && _pitLimiterCount + 55 < packetId;
            if (enable)
            {
                _pitLimiterCount = packetId;
            }
            return enable;
        }

        protected override void Update(ulong updateId)
        {
        }

        protected override void OnTurnOn()
        {
            Log.Information("PitInfo Service On!");
        }

        protected override void OnTurnOff()
        {
            Log.Information("PitInfo Service Off!");
            Reset();
        }

        /// <summary>
        /// Clears the pit box, track and counters so the next telemetry frame sets up the box
        /// again, then publishes a default update.
        /// </summary>
        public void Reset()
        {
            Log.Information("Resetting PitInfoService!");
            _trackName = null;
            _boxPosition = default(NetVec3);
            _boxHeading = 0;
            _maxSpeed = 0;
            _pitLimiterCount = 0;
            _enablePitLimiterDistCount = 0;
            PitInfoUpdated?.Invoke(default(PitInfoUpdate));
        }

        /// <summary>
        /// Tracks which car the broadcast feed is focused on, so OnRealtimeCarUpdate keeps only
        /// that car's data.
        /// </summary>
        private void OnRealTimeUpdateReceived(RealtimeUpdate data)
        {
            _realtimeCarUpdateIndex = data.FocusedCarIndex;
        }

        private void OnRealtimeCarUpdate(RealtimeCarUpdate data)
        {
            if (data.CarIndex == _realtimeCarUpdateIndex)
            {
                _realtimeCarUpdate = data;
            }
        }

        /// <summary>
        /// Unsubscribes from all four events that the constructor subscribed to before the base
        /// class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _accDataSourceService.TelemetryAccData -= OnAllAccData;
                _netClient.StrategyReceived -= OnStrategy;
                _broadcastApiService.OnRealTimeUpdate -= OnRealTimeUpdateReceived;
                _broadcastApiService.OnRealtimeCarUpdate -= OnRealtimeCarUpdate;
            }
            base.Dispose(isDisposing);
        }
    }
}
