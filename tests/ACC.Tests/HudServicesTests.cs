/*
 * Runs the HUD services on a GameRig: each test writes game pages or publishes broadcast messages,
 * then waits with Eventually for the events the service raises. Events from the pages arrive while
 * the test is polling, so they are collected in concurrent queues. Short sleeps followed by Clear
 * drop the reports made before a change. Checks cover car state, session phase and type, track
 * names, g-forces, flags, radar, pit guidance and the track plotter.
 */
using System.Collections.Concurrent;
using AssettoCorsaSharedMemory;
using LapInfo = ACCTV.Datatypes.Network.LapInfo;
using ACCTV.Network;
using ACCTV.Network.Structs;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Services;
using BELDANOR.Core.Services.Hud;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;
using Xunit;
using static ACC.Tests.GameRig;

namespace ACC.Tests;

/// <summary>
/// Shares the Home collection with ControlsServiceTests, so xunit does not run the two classes at
/// the same time.
/// </summary>
[Collection("Home")]
public class HudServicesTests
{
    /// <summary>
    /// CarStateService reports the engine and the pit limiter first as read and then only when they
    /// change, but while FinalFF is 0 it reports the engine running and the limiter off over and
    /// over.
    /// </summary>
    [Fact]
    public void CarStateReportsEngineAndPitLimiterChanges()
    {
        using var rig = new GameRig();
        // the service starts once the game's pages are live, as the empty pages before count as FinalFF 0
        var live = false;
        rig.AccService.AccData10Hz += data => live |= data.Physics.FinalFF > 0;
        rig.Write(LivePhysics with { PitLimiterOn = 1 }, LiveGraphics(At(0, 0, 0)));
        Eventually.True(() => live, "the live pages");
        var carState = new CarStateService(rig.DataSource);
        var engine = new ConcurrentQueue<bool>();
        var limiter = new ConcurrentQueue<bool>();
        carState.EngineRunning += engine.Enqueue;
        carState.PitLimiter += limiter.Enqueue;

        // The limiter is already on in the first pages, so it is reported once, as on.
        Eventually.True(() => limiter.Count == 1, "the limiter on");
        Thread.Sleep(300);
        rig.Write(LivePhysics with { isEngineRunning = 0, PitLimiterOn = 1 }, LiveGraphics(At(0, 0, 0)));
        Eventually.True(() => engine.Count == 2, "the engine off");
        // The pause makes sure that no further report follows the single change.
        Thread.Sleep(300);
        Assert.Equal([true, false], engine);
        Assert.Equal([true], limiter);

        rig.Write(LivePhysics with { FinalFF = 0, isEngineRunning = 0, PitLimiterOn = 1 }, LiveGraphics(At(0, 0, 0)));
        // More than four engine reports and more than three limiter reports show that these come
        // repeatedly, not only on change, and the checks below show that they ignore the page
        // values of engine off and limiter on.
        Eventually.True(() => engine.Count > 4 && limiter.Count > 3, "reports while FinalFF is 0");
        Assert.True(engine.Skip(2).All(running => running));
        Assert.True(limiter.Skip(1).All(on => !on));
    }

    /// <summary>
    /// Publishing delivers a message at once, so no waiting is needed; a repeated phase or type is
    /// not reported again until the game going off clears what the service holds.
    /// </summary>
    [Fact]
    public void SessionPhaseAndTypeChangesAreReportedOnce()
    {
        using var rig = new GameRig();
        var session = new BroadcastSessionService(rig.BroadcastApi, rig.Acc);
        var phases = new List<SessionPhaseData>();
        var types = new List<SessionTypeData>();
        session.SessionPhaseChanged += phases.Add;
        session.RaceTypeChanged += types.Add;

        rig.Broadcast.Publish(new RealtimeUpdate { Phase = SessionPhase.PRESESSION, SessionType = RaceSessionType.RACE });
        rig.Broadcast.Publish(new RealtimeUpdate { Phase = SessionPhase.PRESESSION, SessionType = RaceSessionType.RACE });
        rig.Broadcast.Publish(new RealtimeUpdate { Phase = SessionPhase.SESSION, SessionType = RaceSessionType.RACE });

        Assert.Equal([SessionPhase.PRESESSION, SessionPhase.SESSION], phases.Select(p => p.SessionPhase));
        // The pre-session phase counts as a formation lap here.
        Assert.True(phases[0].IsFormationLap && phases[1].IsSession);
        Assert.True(Assert.Single(types).IsRace);
        Assert.Equal(RaceSessionType.RACE, session.GetRaceType());

        // The live pages and then the off ones are written straight to the game's memory, without
        // the rig's Write.
        rig.Acc.Write(new Graphics { Status = AC_STATUS.AC_LIVE });
        rig.Acc.Write(new Graphics { Status = AC_STATUS.AC_OFF });
        rig.Broadcast.Publish(new RealtimeUpdate { Phase = SessionPhase.SESSION, SessionType = RaceSessionType.RACE });

        // After the game went off, the same SESSION phase and RACE type are reported again.
        Assert.Equal(3, phases.Count);
        Assert.Equal(2, types.Count);
    }

    /// <summary>
    /// A broadcast track name is turned into the short shared-memory name, and a name with no match
    /// is reported as "Unknown Track", where ConvertBroadcastName on its own returns an empty
    /// string.
    /// </summary>
    [Fact]
    public void BroadcastTrackNameBecomesTheSharedMemoryName()
    {
        using var rig = new GameRig();
        var trackData = new TrackDataService(rig.DataSource, rig.BroadcastApi);
        var tracks = new List<string>();
        trackData.NewTrackData += tracks.Add;

        rig.Broadcast.Publish(new TrackData { TrackName = "Circuit Zandvoort" });
        Assert.Equal("zandvoort", trackData.GetLastTrackName());
        rig.Broadcast.Publish(new TrackData { TrackName = "Nowhere Raceway" });

        Assert.Equal(["zandvoort", "Unknown Track"], tracks);
    }

    /// <summary>
    /// With AccG held at 1.2, 0 and -1.6 for the whole history, the averages equal those values:
    /// lateral 1.2 from the first entry, longitudinal -1.6 from the third, and total sqrt(1.2² +
    /// 1.6²) = 2.
    /// </summary>
    [Fact]
    public void AccelerometerAveragesTheGForces()
    {
        using var rig = new GameRig();
        using var accelerometer = new AccelerometerService(rig.AccService);
        var updates = new ConcurrentQueue<AccelerometerUpdate>();
        accelerometer.OnForceUpdate += updates.Enqueue;

        rig.Write(LivePhysics with { AccG = [1.2f, 0, -1.6f] }, LiveGraphics(At(0, 0, 0)));
        Eventually.True(() => updates.Count > 12, "a full history");

        var update = updates.Last();
        Assert.Equal(1.2f, update.LateralG, 4);
        Assert.Equal(-1.6f, update.LongitudinalG, 4);
        Assert.Equal(2f, update.TotalG, 4);
        // Each normalized value is the value divided by 2.5: 1.2 / 2.5 = 0.48, -1.6 / 2.5 = -0.64
        // and 2 / 2.5 = 0.8.
        Assert.Equal((0.48f, -0.64f, 0.8f), (update.LateralGNormalized, update.LongitudinalGNormalized, update.TotalGNormalized), new FloatTriple());
    }

    /// <summary>
    /// Compares triples within 1e-4; GetHashCode returns 0 for every value because close but
    /// unequal floats must hash alike for Equals to decide.
    /// </summary>
    private sealed class FloatTriple : IEqualityComparer<(float, float, float)>
    {
        public bool Equals((float, float, float) a, (float, float, float) b) =>
            Math.Abs(a.Item1 - b.Item1) < 1e-4 && Math.Abs(a.Item2 - b.Item2) < 1e-4 && Math.Abs(a.Item3 - b.Item3) < 1e-4;

        public int GetHashCode((float, float, float) value) => 0;
    }

    /// <summary>
    /// On the straight written by TrackPoints, car 2 is 0.005 of a lap ahead of the focused car 1.
    /// It gets a yellow flag once its speed drops from 300 to 100 km/h, no flag while the focused
    /// car is in the pit lane, and the gap is also measured across the line.
    /// </summary>
    [Fact]
    public void FlagsForASlowCarAheadAndNoneInThePitLane()
    {
        using var points = TrackPoints("monza");
        using var rig = new GameRig();
        using var flags = new FlagService(rig.AccService, rig.BroadcastApi, rig.Time);
        var updates = new ConcurrentQueue<FlagUpdateEventArgs>();
        flags.FlagUpdate += (_, e) => updates.Enqueue(e);

        rig.Write(LivePhysics, LiveGraphics(At(0, 0, 0), At(2, 0, 30)));
        rig.Broadcast.Publish(new CarInfo { CarIndex = 2, RaceNumber = 44 });
        rig.Broadcast.Publish(new RealtimeUpdate { Phase = SessionPhase.SESSION, FocusedCarIndex = 1 });
        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 1, CarLocation = CarLocation.Track, SplinePosition = 0.5f, Kph = 250 });
        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 2, CarLocation = CarLocation.Track, SplinePosition = 0.505f, Kph = 300, Position = 3 });
        // More than ten None updates give the service speeds at car 2's place before it slows.
        Eventually.True(() => updates.Count(u => u.Flag == Flags.None) > 10, "the speed history at car 2's place");
        Assert.DoesNotContain(updates, u => u.Flag != Flags.None);

        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 2, CarLocation = CarLocation.Track, SplinePosition = 0.505f, Kph = 100, Position = 3 });
        Eventually.True(() => updates.Any(u => u.Flag == Flags.Yellow), "a yellow flag");
        var yellow = updates.First(u => u.Flag == Flags.Yellow);
        var car = Assert.Single(yellow.Cars);
        Assert.Equal((2, 44, 3), (car.CarId, car.CarNumber, car.RacePosition));
        // The gap is 0.505 - 0.5 = 0.005 of the 5793 given for Monza, about 29.
        Assert.Equal(0.005f * 5793, car.Distance, 1);
        Assert.Equal(60, yellow.BorderThickness);

        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 1, CarLocation = CarLocation.PitLane, SplinePosition = 0.5f, Kph = 60 });
        Thread.Sleep(100);
        // The pause lets updates made before the pit lane message arrive, and Clear drops them, so
        // only pit lane updates are checked.
        updates.Clear();
        Eventually.True(() => updates.Count > 5, "updates in the pit lane");
        Assert.All(updates, u => Assert.Equal(Flags.None, u.Flag));

        // a slow car just past the line, 23 m ahead of the focused car just before it
        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 1, CarLocation = CarLocation.Track, SplinePosition = 0.998f, Kph = 250 });
        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 2, CarLocation = CarLocation.Track, SplinePosition = 0.002f, Kph = 10, Position = 3 });
        Eventually.True(() => updates.Any(u => u.Flag == Flags.Yellow), "a yellow flag across the line");
        // The gap wraps across the line: 1 - 0.998 + 0.002 = 0.004, and 0.004 times 5793 is about
        // 23.2.
        Assert.Equal(0.004f * 5793, Assert.Single(updates.First(u => u.Flag == Flags.Yellow).Cars).Distance, 1);

        // once disposed, the service no longer follows the game going off
        flags.Dispose();
        var offRead = false;
        rig.AccService.AccData60Hz += data => offRead |= data.GameStatus == AC_STATUS.AC_OFF;
        rig.Write(LivePhysics, LiveGraphics(At(0, 0, 0), At(2, 0, 30)) with { Status = AC_STATUS.AC_OFF });
        Eventually.True(() => offRead, "the game off");
    }

    /// <summary>
    /// Car 1 is at the origin, car 2 at X 2 and Y -5, and car 3 at Y 30; only car 2 falls inside
    /// the radar's box.
    /// </summary>
    [Fact]
    public void RadarShowsCarsInsideItsBox()
    {
        using var rig = new GameRig();
        using var radar = new RadarService(rig.AccService, rig.BroadcastApi, rig.Time, 3, 11, 7.4f);
        var updates = new ConcurrentQueue<(List<RadarCar> Cars, bool IsVisible)>();
        // Each RadarCar is copied with a with expression, so the queue keeps the values as they
        // were when the event fired.
        radar.RadarUpdated += u => updates.Enqueue((u.RadarCars.Select(c => c with { }).ToList(), u.IsVisible));

        rig.Write(LivePhysics, LiveGraphics(At(0, 0, 0)));
        foreach (var index in new[] { 1, 2, 3 })
            rig.Broadcast.Publish(new CarInfo { CarIndex = index, RaceNumber = index * 10 });
        rig.Broadcast.Publish(new RealtimeUpdate { SessionType = RaceSessionType.PRACTICE });
        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 1, CarLocation = CarLocation.Track });
        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 2, CarLocation = CarLocation.Track, WorldPosX = 2, WorldPosY = -5, CurrentLap = new LapInfo { IsInvalid = true } });
        rig.Broadcast.Publish(new RealtimeCarUpdate { CarIndex = 3, CarLocation = CarLocation.Track, WorldPosX = 0, WorldPosY = 30 });

        Eventually.True(() => updates.Any(u => u.Cars.Count > 0), "a car on the radar");
        var (cars, visible) = updates.First(u => u.Cars.Count > 0);
        Assert.True(visible);
        var alongside = Assert.Single(cars);
        // In practice the invalid lap is still shown as valid; after the switch to a race below,
        // it shows as invalid.
        Assert.Equal((2, 20, true), (alongside.CarId, alongside.RaceNumber, alongside.IsValidLap));
        // The broadcast WorldPosY becomes the car's Z, and the distance is sqrt(2² + 5²) = sqrt
        // 29.
        Assert.Equal((2f, -5f), (alongside.Position.X, alongside.Position.Z));
        Assert.Equal(MathF.Sqrt(29), alongside.Distance, 4);

        rig.Broadcast.Publish(new RealtimeUpdate { SessionType = RaceSessionType.RACE });
        Thread.Sleep(100);
        updates.Clear();
        Eventually.True(() => updates.Any(u => u.Cars.Count > 0), "a car on the radar in the race");
        Assert.False(updates.First(u => u.Cars.Count > 0).Cars[0].IsValidLap);
    }

    /// <summary>
    /// The service guides the car from pit entry to its box and out: speed, distance and angle to
    /// the box on entry, a countdown while standing, a reset after the exit, and then the pit
    /// limiter key from the controls file.
    /// </summary>
    [Fact]
    public void PitInfoFromPitEntryToTheBoxAndOut()
    {
        using var rig = new GameRig(".local/share");
        using var pitInfo = new PitInfoService(rig.DataSource, rig.AccService, rig.Net, rig.BroadcastApi, rig.Time);
        var updates = new ConcurrentQueue<PitInfoUpdate>();
        pitInfo.PitInfoUpdated += updates.Enqueue;
        var dataSeen = new ConcurrentQueue<AccData>();
        rig.DataSource.TelemetryAccData += dataSeen.Enqueue;
        var race = LiveGraphics(At(0, 0, 0)) with { session = AC_SESSION_TYPE.AC_RACE, currentTyreSet = 1, mfdTyreSet = 2, mfdFuelToAdd = 30 };

        // the pit box is where the car is when the session starts
        rig.Write(LivePhysics with { Heading = 0.5f }, race);
        Eventually.True(() => dataSeen.Any(d => d.GameStatus == AC_STATUS.AC_LIVE), "the box set up");

        // Each write carries a higher PacketId than the one before it.
        rig.Write(LivePhysics with { Heading = 0.2f, SpeedKmh = 60, PacketId = 100 }, race with { isInPitLane = 1, carCoordinates = [At(0, 0, 100)] });
        Eventually.True(() => updates.Any(u => u.IsInPitLane), "the pit entry");
        var entry = updates.First(u => u.IsInPitLane);
        // On entry at (0, 0, 100), with the box at the origin, the distance is 100 and the speed
        // is 60 km/h.
        Assert.Equal((60f, 100f), (entry.MaxSpeed, entry.DistanceToBox));
        // The angle is the heading change from the box's 0.5 to 0.2 radians, that is 0.3 radians,
        // in degrees.
        Assert.Equal(BeldaNorMath.RadianToDegree(0.3f), entry.AngleToBox, 3);
        Assert.True(entry.EnablePitLimiter);
        Eventually.True(() => updates.Count(u => u.IsInPitLane) > 3, "more updates");
        // The pit limiter prompt comes with the first pit lane update only.
        Assert.Equal(1, updates.Count(u => u.EnablePitLimiter));

        // standing in the box with the engine off: fuel and a tyre change, side by side
        rig.Write(LivePhysics with { SpeedKmh = 0, isEngineRunning = 0, PacketId = 300 }, race with { isInPitLane = 1, carCoordinates = [At(1, 11, 0)] });
        Eventually.True(() => updates.Any(u => u.PitCountDown > TimeSpan.Zero), "the pit countdown");
        // The countdown lies between 29 s and TyreChangeSeconds.
        Assert.InRange(updates.First(u => u.PitCountDown > TimeSpan.Zero).PitCountDown.TotalSeconds, 29, PitTimeCalculator.TyreChangeSeconds);
        // While the car stands, MaxSpeed stays at the 60 km/h seen on entry.
        Assert.Equal(60f, updates.Last().MaxSpeed);

        rig.Write(LivePhysics with { SpeedKmh = 80, PacketId = 400 }, race with { carCoordinates = [At(0, 0, 300)] });
        // Out of the pit lane, the last update equals a default PitInfoUpdate.
        Eventually.True(() => updates.Last() == new PitInfoUpdate(), "the reset after the pit exit");

        var noKey = pitInfo.FindPitLimiterKey();
        // With no controls file, the key is P with Alt.
        Assert.Equal(("P", true), (noKey.key, noKey.bAlt));
        rig.Home.Write(".local/share/Assetto Corsa Competizione\\Customs\\Controls\\controls.json",
            """{ "keyboardSettings": { "raceCommandButtonList": [ { "actionType": "TTCC_PITLIMITER", "key": { "key": "L", "bCtrl": true } } ] } }""");
        var key = pitInfo.FindPitLimiterKey();
        // The key comes from the file written under the home's .local/share folder, which the rig
        // created for this test.
        Assert.Equal(("L", true, false), (key.key, key.bCtrl, key.bAlt));
    }

    /// <summary>
    /// Outside a race at Monza, whose pit lane is on the right, the angle to the box is 45 degrees,
    /// although the car's heading of 0.5 has not changed since the box was set.
    /// </summary>
    [Fact]
    public void PitBoxOutsideARaceIsTurnedTowardsThePitLane()
    {
        using var rig = new GameRig();
        using var pitInfo = new PitInfoService(rig.DataSource, rig.AccService, rig.Net, rig.BroadcastApi, rig.Time);
        var updates = new ConcurrentQueue<PitInfoUpdate>();
        pitInfo.PitInfoUpdated += updates.Enqueue;
        var dataSeen = new ConcurrentQueue<AccData>();
        rig.DataSource.TelemetryAccData += dataSeen.Enqueue;

        // not a race (the pages' session is not AC_RACE), at monza, whose pit lane is on the right
        rig.Write(LivePhysics with { Heading = 0.5f }, LiveGraphics(At(0, 0, 0)));
        Eventually.True(() => dataSeen.Any(d => d.GameStatus == AC_STATUS.AC_LIVE), "the box set up");
        rig.Write(LivePhysics with { Heading = 0.5f, SpeedKmh = 60 }, LiveGraphics(At(0, 0, 100)) with { isInPitLane = 1 });
        Eventually.True(() => updates.Any(u => u.IsInPitLane), "the pit entry");
        Assert.Equal(45f, updates.First(u => u.IsInPitLane).AngleToBox, 3);
    }

    /// <summary>
    /// Plotting starts only once the car is fast, and 5 km/h is not enough; the lap is saved when
    /// the lap timer falls back, here from 2000 to 10, and the saved points leave out the slow one.
    /// </summary>
    [Fact]
    public void TrackPlotterSavesTheLapOnTheDesktop()
    {
        using var rig = new GameRig("Desktop");
        using var plotter = new TrackPlotterService(rig.AccService);
        var plotting = new ConcurrentQueue<bool>();
        var saved = new ConcurrentQueue<List<NetVec3>>();
        plotter.PlottingUpdated += plotting.Enqueue;
        plotter.PlotSaved += saved.Enqueue;
        plotter.SetState(true);

        rig.Write(LivePhysics with { SpeedKmh = 5 }, LiveGraphics(At(1, 0, 1)) with { iCurrentTime = 1000 });
        Thread.Sleep(300);
        Assert.Empty(plotting);
        rig.Write(LivePhysics with { SpeedKmh = 120 }, LiveGraphics(At(4, 0, 8)) with { iCurrentTime = 2000 });
        Eventually.True(() => plotting.Contains(true), "plotting");
        rig.Write(LivePhysics with { SpeedKmh = 120 }, LiveGraphics(At(5, 0, 9)) with { iCurrentTime = 10 });

        Eventually.True(() => !saved.IsEmpty, "the saved lap");
        Assert.Contains(new NetVec3(4, 0, 8), saved.First());
        Assert.DoesNotContain(new NetVec3(1, 0, 1), saved.First());
        var file = Assert.Single(Directory.GetFiles(Path.Combine(rig.Home.Path, "Desktop"), "monza-*.json"));
        // The file holds the coordinate 8 written as 8.0.
        Assert.Contains("8.0", File.ReadAllText(file));

        rig.Acc.Write(new Graphics { Status = AC_STATUS.AC_OFF });
        // With the game off, plotting is reported as stopped.
        Eventually.True(() => plotting.Last() == false, "plotting off");
    }
}
