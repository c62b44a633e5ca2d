/*
 * Decides yellow and blue flags for the HUD by comparing each car's speed with the recent speed
 * history at the same point of the lap. Broadcast events fill concurrent dictionaries with the
 * latest car updates, car entries and update times, plus the focused car and session phase. The 60
 * Hz shared-memory handler keeps graphics and static info current and starts the timer when the
 * game goes live. It stops the timer when the game switches off. Every 10 ms the timer runs
 * AnalyzeStandings, which is gated by an AutoResetEvent used as a single token. The pass checks
 * for session or timer resets, flags slow cars near the focused car, and raises FlagUpdate.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using BELDANOR.Core.Enums;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;

using AssettoCorsaSharedMemory;
using Serilog;
using ACCTV.Network;
using ACCTV.Network.Structs;

namespace BELDANOR.Core.Services.Hud
{
    public class FlagService : IDisposable
    {
        public event EventHandler<FlagUpdateEventArgs> FlagUpdate;

        private readonly AccService acc;
        private readonly BroadcastApiService broadcastApiService;
        private readonly UtcTimeProvider timeProvider;
        private readonly TrackPointLogger _trackLogger;

        /// <summary>
        /// Token for the analysis pass: Enable sets it, each pass takes it and hands it back, and
        /// Disable or Dispose take it and keep it, so later callbacks find nothing to take.
        /// </summary>
        private readonly AutoResetEvent autoResetEvent;
        private readonly Timer eventHandlerTimer;
        private readonly TimeSpan eventHandlerTimerPeriod;

        /// <summary>
        /// Speed samples per spline bucket, keyed by SplinePosition times
        /// AssettoCorsaTicksPerSecond truncated to int. Keys 0 to TrackInformation.Max-1 are
        /// created up front, and GetFlag reads the key with the indexer, which throws
        /// KeyNotFoundException for any other bucket.
        /// </summary>
        private readonly ConcurrentDictionary<int, List<int>> carSpeedHistories;
        private readonly ConcurrentDictionary<int, RealtimeCarUpdate> carResults;
        private readonly ConcurrentDictionary<int, CarInfo> carInfos;
        /// <summary>
        /// Time of each car's latest realtime update; cleanupOldCars drops a car once this is at
        /// least cleanupInterval old.
        /// </summary>
        private readonly ConcurrentDictionary<int, DateTime> lastCarUpdates;
        private readonly TimeSpan cleanupInterval = TimeSpan.FromSeconds(30);

        private SessionPhase sessionPhase;
        private int focusedCarIndex;
        private RealtimeCarUpdate focusedCarUpdate;
        private Graphics graphics;
        private StaticInfo staticInfo;
        private AC_SESSION_TYPE lastSession;
        private AC_STATUS lastAcStatus;
        private bool serviceRunning;
        private bool disposed;
        /// <summary>
        /// Compared with graphics.sessionTimeLeft on each pass; a rise in time left counts as a
        /// timer reset.
        /// </summary>
        private float lastSessionTimeLeft;

        public FlagService(AccService acc, BroadcastApiService broadcastApiService, UtcTimeProvider timeProvider)
        {
            this.carSpeedHistories = new ConcurrentDictionary<int, List<int>>();

            foreach (var i in Enumerable.Range(0, TrackInformation.Max))
            {
                carSpeedHistories[i] = new List<int>(TimeHelpers.AssettoCorsaTicksPerSecond * 2);
            }

            this.carResults = new ConcurrentDictionary<int, RealtimeCarUpdate>();
            this.carInfos = new ConcurrentDictionary<int, CarInfo>();
            this.lastCarUpdates = new ConcurrentDictionary<int, DateTime>();

            this.acc = acc;
            this.broadcastApiService = broadcastApiService;
            this.timeProvider = timeProvider;
            this._trackLogger = new TrackPointLogger(acc);

            this.autoResetEvent = new AutoResetEvent(false);
            this.eventHandlerTimerPeriod = TimeSpan.FromMilliseconds(10);

            // Created without a due time, so no callback runs until EnableFlagService calls
            // Change.
            this.eventHandlerTimer = new Timer(this.AnalyzeStandings);
            this.acc.AccData60Hz += this.OnAccUpdate;
            this.broadcastApiService.OnRealtimeCarUpdate += this.OnRealtimeCarUpdate;
            this.broadcastApiService.OnRealTimeUpdate += this.OnRealTimeUpdate;
            this.broadcastApiService.OnCarEntryUpdate += this.OnCarEntryUpdate;
        }

        ~FlagService()
        {
            this.Dispose(false);
        }

        private void AnalyzeStandings(object dataWrapper)
        {
            // Waits up to 20 periods (200 ms) for the token; a callback that fires while another
            // pass still holds it, or after the service was disabled, gives up here instead of
            // running a second pass.
            if (!this.autoResetEvent.WaitOne(this.eventHandlerTimerPeriod * 20))
            {
                return; // we timeout
            }
            // clear speed histories on session switch
            this.SessionChangeCheck();
            // clear speed histories when session timer changes
            this.TimerChangeCheck();

            var sessions = new[]
            {
                SessionPhase.PRESESSION,
                SessionPhase.SESSION,
            };
            // Flags are only computed in pre-session or session with the focused car on track.
            if (sessions.Contains(sessionPhase) && this.focusedCarUpdate.CarLocation == CarLocation.Track)
            {
                this.FlagTrack();
                this.cleanupOldCars();
            }

            // In the pit lane an empty None update is sent so the HUD shows no flag.
            if (this.focusedCarUpdate.CarLocation == CarLocation.PitLane)
            {
                FlagUpdate?.Invoke(this, new FlagUpdateEventArgs(Flags.None, new List<FlaggedCar>()));
            }

            // Returning the token lets the next timer callback run. Disable and Dispose wait for
            // this before they keep the token.
            this.autoResetEvent.Set();
        }

        private void FlagTrack()
        {
            var yellow = false;
            var blue = false;
            var cars = new List<FlaggedCar>();

            // The focused car's entry only refreshes focusedCarUpdate; it is never flagged itself.
            foreach (var (index, car) in this.carResults)
            {
                if (index == this.focusedCarIndex)
                {
                    this.focusedCarUpdate = car;
                    continue;
                }

                var positionOnSpline = (int)(car.SplinePosition * TimeHelpers.AssettoCorsaTicksPerSecond);
                var carSpeedKmh = car.Kph;

                if (car.CarLocation == CarLocation.Track)
                {
                    var flag = this.GetFlag(carSpeedKmh, positionOnSpline, car);

                    if (flag == Flags.None)
                    {
                        continue;
                    }

                    var flaggedCar = this.GetCarWithTrackPosition(car);

                    // Cars without a track position, or more than 50 track-length units ahead of
                    // or behind the focused car, are left out even when slow.
                    if (flaggedCar == null || flaggedCar.Distance is > 50 or < -50)
                    {
                        continue;
                    }

                    blue |= flag == Flags.Blue;
                    yellow |= flag == Flags.Yellow;

                    cars.Add(flaggedCar);
                }
            }

            var highestFlag = Flags.None;

            if (yellow)
            {
                highestFlag = Flags.Yellow;
            }

            // Blue is checked last, so one blue car outranks any number of yellow ones. All
            // flagged cars still go into the list.
            if (blue)
            {
                highestFlag = Flags.Blue;
            }

            FlagUpdate?.Invoke(this, new FlagUpdateEventArgs(highestFlag, cars));
        }

        /// <summary>
        /// Returns Yellow, Blue or None for a car's speed at its bucket. Only a None result adds
        /// the speed to the history, so slowed cars never pull the reference average down.
        /// </summary>
        private Flags GetFlag(int carSpeedKmh, int splinePosition, RealtimeCarUpdate car)
        {
            var avgSpeedAtPos = 0.0;
            var speedHistoryCount = this.carSpeedHistories[splinePosition].Count;

            if (speedHistoryCount != 0)
            {
                avgSpeedAtPos = this.carSpeedHistories[splinePosition].Average();
            }

            // too little speed history at this position for slow cars
            if (speedHistoryCount < TimeHelpers.AssettoCorsaTicksPerSecond / 2 && carSpeedKmh < 60)
            {
                if (carSpeedKmh < 20)
                {
                    return Flags.Yellow;
                }

                // carSpeedKmh between 20 and 60
                return Flags.Blue;
            }

            // Widens the bands away from 300 km/h. Average 200 gives sqrt(100/225) ≈ 0.667, so the
            // thresholds are ≈196.7 and ≈216.7. Average 300 gives 0 and thresholds 195 and 225.
            // Averages above 350 are treated as 350.
            var standDev = Math.Sqrt
            (
                Math.Abs
                (
                    Math.Min(avgSpeedAtPos, 350) - 300

                ) / 225
            );

            var thresholdBlueFlag = avgSpeedAtPos * (standDev * 0.5 + 0.65);
            var thresholdYellowFlag = avgSpeedAtPos * (standDev * 0.5 + 0.75);

            // The lower threshold returns Yellow and the upper one Blue. With average 200: a car
            // at 150 km/h gets Yellow, 200 gets Blue, and 220 gets None and is recorded.
            if (carSpeedKmh < thresholdBlueFlag)
            {
                return Flags.Yellow;
            }

            if (carSpeedKmh < thresholdYellowFlag)
            {
                return Flags.Blue;
            }

            this.AddCarSpeed(carSpeedKmh, splinePosition);

            return Flags.None;
        }

        /// <summary>
        /// Builds the HUD entry from shared-memory coordinates and the track logger's result.
        /// Returns null when the track name is empty, the car has no entry info, its index is
        /// missing from graphics.carIDs, or the logger returns default.
        /// </summary>
        private FlaggedCar GetCarWithTrackPosition(RealtimeCarUpdate car)
        {
            var trackName = this.staticInfo.Track;
            if (trackName == null || trackName == "")
            {
                Log.Information("Empty trackName in AccShareMemory");
                return null;
            }

            if (!this.carInfos.ContainsKey(car.CarIndex))
            {
                return null;
            }

            var carIds = this.graphics.carIDs.ToList();
            // carIDs and carCoordinates are read as parallel arrays, so the index found here
            // selects the car's coordinates.
            var carIndex = carIds.IndexOf(car.CarIndex);

            if (carIndex == -1)
            {
                return null;
            }

            var pos = new NetVec3(this.graphics.carCoordinates[carIndex]);
            var trackPosition = this._trackLogger.CheckTrackPosition2(pos);

            if (trackPosition == default)
            {
                return null;
            }

            // Signed lateral value: the logger's Distance times PositionSign, divided by the sum
            // of DistanceR and DistanceL.
            var position = (trackPosition.PositionSign * trackPosition.Distance )/ (trackPosition.DistanceR + trackPosition.DistanceL);
            // the shorter way round the lap, across the start/finish line too
            var splineDistance = car.SplinePosition - this.focusedCarUpdate.SplinePosition;
            // Subtracting the rounded difference maps the gap into -0.5..0.5 of a lap. Example:
            // car at 0.02 and focused car at 0.98 give -0.96 - (-1) = 0.04, so the car is 4% of a
            // lap ahead, times the track Length.
            var dist = (splineDistance - MathF.Round(splineDistance)) * TrackInformation.GetTrackInfo(this.staticInfo.Track).Length;
            var orientation = -BeldaNorMath.RadianToDegree(trackPosition.OrientationRad - car.Yaw);

            return new FlaggedCar
            {
                CarId = car.CarIndex,
                Orientation = orientation,
                Position = position,
                Distance = dist,
                DistanceL = (float)(TrackPointLogger.Multiplier * trackPosition.DistanceL),
                DistanceR = (float)(TrackPointLogger.Multiplier * trackPosition.DistanceR),
                LastUpdate = timeProvider.GetUtcNow(),
                CarNumber = this.carInfos[car.CarIndex].RaceNumber,
                RacePosition = car.Position,
            };
        }

        /// <summary>
        /// Copying the entries with ToArray lets the loop remove keys from the dictionaries it
        /// scans. Nothing is removed while the game is paused, so a pause longer than 30 s does not
        /// drop cars. Speed histories are per bucket and stay untouched.
        /// </summary>
        private void cleanupOldCars()
        {
            if (lastAcStatus == AC_STATUS.AC_PAUSE)
            {
                return;
            }
            DateTime now = timeProvider.GetUtcNow();
            
            var entriesToRemove = lastCarUpdates.ToArray();
            
            for (int i = 0; i < entriesToRemove.Length; i++)
            {
                var (carId, lastTime) = entriesToRemove[i];
                if (now - lastTime < cleanupInterval) continue;
                carResults.TryRemove(carId, out _);
                carInfos.TryRemove(carId, out _);
                lastCarUpdates.TryRemove(carId, out lastTime);
            }
        }

        private void AddCarSpeed(int carSpeedKmh, int positionOnSpline)
        {
            this.carSpeedHistories[positionOnSpline].Add(carSpeedKmh);

            // The oldest sample goes once the count reaches two seconds of ticks, so a bucket
            // holds at most that many minus one.
            if (this.carSpeedHistories[positionOnSpline].Count == TimeHelpers.AssettoCorsaTicksPerSecond * 2)
            {
                this.carSpeedHistories[positionOnSpline].RemoveAt(0);
            }
        }

        private void SessionChangeCheck()
        {
            if (this.lastSession == this.graphics.session)
            {
                return;
            }

            Log.Information("Session changed detected.");
            this.lastSession = this.graphics.session;

            this.ClearCarSpeedHistory();

            // Default args carry None, an empty car list and border thickness 0, which clears the
            // HUD.
            FlagUpdate?.Invoke(this, new FlagUpdateEventArgs());
        }

        private void TimerChangeCheck()
        {
            // A time left of exactly 99999.0 is ignored and leaves lastSessionTimeLeft as it was.
            if (graphics.sessionTimeLeft == 99999.0)
            {
                return;
            }

            // Falling or unchanged time left is normal countdown and is only stored. Only a rise,
            // such as 599000 followed by 1200000, counts as a reset and clears the histories.
            if (lastSessionTimeLeft > graphics.sessionTimeLeft ||
                lastSessionTimeLeft == graphics.sessionTimeLeft)
            {
                lastSessionTimeLeft = graphics.sessionTimeLeft;
                return;
            }

            Log.Information("SessionTimer changed detected.");
            lastSessionTimeLeft = graphics.sessionTimeLeft;
            this.ClearCarSpeedHistory();

            FlagUpdate?.Invoke(this, new FlagUpdateEventArgs());
        }

        private void ClearCarSpeedHistory()
        {
            Log.Information("Cleared session history.");

            foreach (var (_, value) in this.carSpeedHistories)
            {
                value.Clear();
            }
        }

        private void EnableFlagService()
        {
            Log.Information("Enabled FlagService");
            this.serviceRunning = true;
            // restart timer
            this.autoResetEvent.Set();
            this.eventHandlerTimer.Change(TimeSpan.Zero, this.eventHandlerTimerPeriod);
        }

        private void DisableFlagService()
        {
            Log.Information("Disabled FlagService");
            this.serviceRunning = false;
            // pause timer, disable hud and reset
            this.eventHandlerTimer.Change(Timeout.Infinite, Timeout.Infinite);
            // Blocks until a running pass hands the token back, then keeps it. When this returns,
            // no pass is running and any late callback times out.
            this.autoResetEvent.WaitOne();

            FlagUpdate?.Invoke(this, new FlagUpdateEventArgs());

            this.ClearCarSpeedHistory();
        }

        private void OnAccUpdate(AccData accData)
        {
            // Graphics and static info are stored on every frame, before the service is enabled,
            // so the first pass already has them.
            this.graphics = accData.Graphics;
            this.staticInfo = accData.StaticInfo;

            this.lastAcStatus = accData.GameStatus;
            // While running, only AC_OFF stops the service; while stopped, only AC_LIVE starts it.
            // Other statuses, such as pause, leave it as it is.
            if (this.serviceRunning)
            {
                // client disconnect
                if (this.lastAcStatus == AC_STATUS.AC_OFF)
                {
                    this.DisableFlagService();
                }

                return;
            }

            if (this.lastAcStatus == AC_STATUS.AC_LIVE)
            {
                this.EnableFlagService();
            }
        }

        public void Dispose()
        {
            Log.Information("Disposing FlagService");
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            // Unsubscribing first stops OnAccUpdate from enabling the timer again while it is
            // being torn down.
            if (disposing)
            {
                this.broadcastApiService.OnRealTimeUpdate -= this.OnRealTimeUpdate;
                this.broadcastApiService.OnRealtimeCarUpdate -= this.OnRealtimeCarUpdate;
                this.broadcastApiService.OnCarEntryUpdate -= this.OnCarEntryUpdate;
                this.acc.AccData60Hz -= this.OnAccUpdate;

                // Stops the timer and takes the token, as DisableFlagService does, so no pass is
                // mid-run.
                if (this.serviceRunning)
                {
                    this.eventHandlerTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    this.autoResetEvent.WaitOne();
                }

                // the callbacks already queued end before the event goes
                using (var callbacksDone = new ManualResetEvent(false))
                {
                    if (this.eventHandlerTimer.Dispose(callbacksDone))
                    {
                        callbacksDone.WaitOne();
                    }
                }
                this.autoResetEvent.Dispose();
                _trackLogger.Dispose();
            }

            // On the finalizer path nothing is released, and the object is only marked disposed.
            this.disposed = true;
        }

        /// <summary>
        /// Raises a fixed Yellow update with one made-up car, independent of any received data or
        /// timer state.
        /// </summary>
        public void CreateDummyCar()
        {
            var cars = new List<FlaggedCar>()
            {
                new()
                {
                    CarId = 1,
                    Position = 25,
                    Distance = 15,
                    LastUpdate = timeProvider.GetUtcNow(),
                    CarNumber = 44,
                    RacePosition = 44,
                },
            };
            FlagUpdate?.Invoke(this, new FlagUpdateEventArgs(Flags.Yellow, cars));
        }

        private void OnRealtimeCarUpdate(RealtimeCarUpdate realtimeCarUpdate)
        {
            // Overwrites the car's previous update and refreshes its timestamp for cleanupOldCars.
            this.carResults[realtimeCarUpdate.CarIndex] = realtimeCarUpdate;
            this.lastCarUpdates[realtimeCarUpdate.CarIndex] = timeProvider.GetUtcNow();

            if (realtimeCarUpdate.CarIndex == this.focusedCarIndex)
            {
                this.focusedCarUpdate = realtimeCarUpdate;
            }
        }

        private void OnRealTimeUpdate(RealtimeUpdate realTimeUpdate)
        {
            // The focused index decides which car FlagTrack skips and measures distances from.
            this.focusedCarIndex = realTimeUpdate.FocusedCarIndex;
            this.sessionPhase = realTimeUpdate.Phase;
        }

        private void OnCarEntryUpdate(CarInfo carInfo)
        {
            this.carInfos[carInfo.CarIndex] = carInfo;
        }
    }
}
