// Example: BELDANOR.Core's services wired as an app wires them, fed by the game stand-ins with a few seconds of a
// race at Monza (a car spinning ahead, a car alongside, a pit entry) and a teammate's telemetry through the relay
// stand-in. Prints what the services report. Run: dotnet run --project examples/BELDANORCore
using AccBroadcasting;
using AssettoCorsaSharedMemory;
using ACCTV.Network;
using ACCTV.Network.Structs;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Services;
using BELDANOR.Core.Services.Hud;
using BELDANOR.Core.Services.Networking;
using BELDANOR.Core.Types.Net;
using Newtonsoft.Json;
using RelayServer;

// The example plays the game: the game's files go into a temporary home, the track-edge points beside the program
var home = Directory.CreateTempSubdirectory("beldanor-example-").FullName;
// HOME is set before any service is constructed, and the game's config and track-edge files are in
// place before the first one starts.
Environment.SetEnvironmentVariable("HOME", home);
var config = Directory.CreateDirectory(Path.Combine(home, "Documents", "Assetto Corsa Competizione", "Config")).FullName;
File.WriteAllText(Path.Combine(config, "broadcasting.json"), """{ "updListenerPort": 9000, "connectionPassword": "asd", "commandPassword": "" }""");
var points = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Third Party", "track points", "monza")).FullName;
// Each edge holds 80 points, one every 10 m along z from 0 to 790, at x -6, 6 and 0, so cars at x
// 0 run between the edges and the pit lane at x -8 lies left of them.
foreach (var (ending, x) in new[] { (FileTypes.TrackPointsLeft, -6f), (FileTypes.TrackPointsRight, 6f), (FileTypes.TrackPointsCenter, 0f) })
    File.WriteAllText(Path.Combine(points, "monza" + ending), JsonConvert.SerializeObject(Enumerable.Range(0, 80).Select(i => new NetVec3(x, 0, i * 10f))));

var acc = new AssettoCorsa();
var game = new BroadcastingGame(9000, "asd");
using var accService = new AccService(acc);
var broadcast = new BroadcastApiService();
var net = new NetClient();
var dataSource = new AccDataSourceService(accService, net);
var time = new UtcTimeProvider();
var session = new BroadcastSessionService(broadcast, acc);
using var flags = new FlagService(accService, broadcast, time);
using var radar = new RadarService(accService, broadcast, time, 3, 11, 7.4f);
using var pitInfo = new PitInfoService(dataSource, accService, net, broadcast, time);

session.SessionPhaseChanged += phase => Console.WriteLine($"Session phase: {phase.SessionPhase}");
var lastFlag = Flags.None;
flags.FlagUpdate += (_, e) =>
{
    // Only a change of flag prints, so repeated updates carrying the same flag stay silent.
    if (e.Flag == lastFlag) return;
    lastFlag = e.Flag;
    Console.WriteLine($"Flag: {e.Flag} {string.Join(", ", e.Cars.Select(c => $"#{c.CarNumber} {c.Distance:0} m ahead"))}");
};
var lastRadar = "";
radar.RadarUpdated += update =>
{
    var cars = string.Join(", ", update.RadarCars.Select(c => $"#{c.RaceNumber} at x {c.Position.X:0.0} m, z {c.Position.Z:0.0} m"));
    // The formatted car list is the dedupe key; since lastRadar starts empty, an empty first
    // update prints nothing and "clear" appears only after cars were shown.
    if (cars == lastRadar) return;
    lastRadar = cars;
    Console.WriteLine($"Radar: {(cars == "" ? "clear" : cars)}");
};
var lastPit = "";
pitInfo.PitInfoUpdated += update =>
{
    var text = update.IsInPitLane ? $"in the pit lane, {update.DistanceToBox:0} m to the box, max {update.MaxSpeed:0} km/h, limiter wanted: {update.EnablePitLimiter}" : "out of the pit lane";
    if (text == lastPit) return;
    lastPit = text;
    Console.WriteLine($"Pit info: {text}");
};

// Writes one frame to all three pages, then publishes three cars: car 1 is the player at (x, z),
// car 2 is 30 m ahead and drops to 15 km/h whenever the player exceeds 100, car 3 is 1 m behind
// and 2 m aside. WorldPosY carries the pages' z.
void Drive(float z, float speed, int packet, int inPitLane = 0, float x = 0)
{
    acc.Write(new StaticInfo { Track = "monza", MaxFuel = 120 });
    acc.Write(new Physics { WheelsPressure = [27, 27, 27, 27], AccG = [0, 0, 0], SpeedKmh = speed, PacketId = packet, isEngineRunning = 1, FinalFF = 0.4f });
    acc.Write(new Graphics
    {
        Status = AC_STATUS.AC_LIVE, session = AC_SESSION_TYPE.AC_RACE, isInPitLane = inPitLane, playerCarID = 1, carIDs = [1, 2, 3],
        carCoordinates = [new() { x = x, z = z }, new() { x = 1, z = z + 30 }, new() { x = x + 2, z = z - 1 }],
    });
    game.Publish(new RealtimeCarUpdate { CarIndex = 1, CarLocation = inPitLane == 1 ? CarLocation.PitLane : CarLocation.Track, Kph = (int)speed, SplinePosition = z / 5793, WorldPosX = x, WorldPosY = z });
    game.Publish(new RealtimeCarUpdate { CarIndex = 2, CarLocation = CarLocation.Track, Kph = speed > 100 ? 15 : 200, SplinePosition = (z + 30) / 5793, WorldPosX = 1, WorldPosY = z + 30, Position = 1 });
    game.Publish(new RealtimeCarUpdate { CarIndex = 3, CarLocation = CarLocation.Track, Kph = (int)speed, SplinePosition = (z - 1) / 5793, WorldPosX = x + 2, WorldPosY = z - 1, Position = 3 });
}

// the car starts in its pit box, then the race is on
Drive(400, 0, 1);
Thread.Sleep(500);
// Car indices 1 to 3, also the carIDs in Graphics, get race numbers 7, 44 and 88.
foreach (var car in new[] { (1, 7), (2, 44), (3, 88) })
    game.Publish(new CarInfo { CarIndex = car.Item1, RaceNumber = car.Item2 });
game.Publish(new RealtimeUpdate { Phase = SessionPhase.SESSION, SessionType = RaceSessionType.RACE, FocusedCarIndex = 1 });
for (var step = 0; step < 20; step++)
{
    // z runs from 100 to 195 at 250 km/h, with PacketId rising by 40 per frame from 100 to 860; at
    // step 0 car 2 sits at z 130 and car 3 at z 99, x 2.
    Drive(100 + step * 5, 250, 100 + step * 40);
    Thread.Sleep(100);
}

// into the pit lane with the limiter off
for (var step = 0; step < 10; step++)
{
    // z falls from 440 to 404 at x -8; Drive never sets PitLimiterOn, so it stays 0, the limiter
    // being off.
    Drive(440 - step * 4, 60, 1000 + step * 40, inPitLane: 1, x: -8);
    Thread.Sleep(100);
}
Drive(500, 200, 2000);
Thread.Sleep(500);

// the local game goes off; then the HUD follows a teammate's car, through the team relay
var off = new ManualResetEventSlim();
// with copies the last graphics page and changes only Status, so the track, cars and pit flag keep
// the final Drive's values.
acc.Write(acc.ReadGraphics() with { Status = AC_STATUS.AC_OFF });
using var relay = new Relay(0, "team");
var teammate = new NetClient();
var connected = new ManualResetEventSlim();
net.ConnectionStateChanged += (_, e) => { if (e.State == ConnectionState.Connected) connected.Set(); };
teammate.ConnectionStateChanged += (_, e) => { if (e.State == ConnectionState.Connected) connected.Set(); };
var remote = new ManualResetEventSlim();
dataSource.TelemetryAccData += data =>
{
    if (!data.IsRemote)
    {
        if (data.GameStatus == AC_STATUS.AC_OFF) off.Set();
        return;
    }
    Console.WriteLine($"Teammate: {data.StaticInfo.Track}, {data.Physics.SpeedKmh:0} km/h, {data.Physics.Fuel:0} l of fuel, P{data.Graphics.position}");
    remote.Set();
};
net.Connect("127.0.0.1", relay.Port, "Me", "team");
connected.Wait(TimeSpan.FromSeconds(5));
// Both clients set this one event, so it is reset between connects; otherwise the second Wait
// would return at once on the first client's signal.
connected.Reset();
teammate.Connect("127.0.0.1", relay.Port, "Teammate", "team");
connected.Wait(TimeSpan.FromSeconds(5));
// Each Wait returns false on timeout and that result is ignored, so the run goes on regardless;
// the telemetry is sent only after the local off frame or five seconds.
off.Wait(TimeSpan.FromSeconds(5));
teammate.SendMessage(new Telemetry { Track = "monza", Speed = 287, Fuel = 54, Position = 2 });
remote.Wait(TimeSpan.FromSeconds(5));
net.Disconnect();
teammate.Disconnect();
