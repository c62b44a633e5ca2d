// Example: ACCTV's modules used as the broadcasting app uses them: flags and positions of a car over a few
// updates, a camera set, the track list, the replay window of an event, the onboard cameras and a Steam-mode key
// check, which the licence server (not reachable here) refuses. Steam is the stand-in SteamBridge.
// Run: dotnet run --project examples/ACCTV
using ACCTV.Broadcasting;
using ACCTV.Custom;
using ACCTV.Custom.CameraData;
using ACCTV.Datatypes;
using ACCTV.Library;
using ACCTV.Library.Custom;
using ACCTV.Library.Exceptions;
using ACCTV.Library.Modules.Car;
using ACCTV.Network;
using ACCTV.Network.Structs;

// the game's files go into a temporary home
var home = Directory.CreateTempSubdirectory("acctv-example-").FullName;
// The cameraDev.json path below is built under this temporary HOME, so the example reads back what
// the module wrote there; Documents is created first.
Environment.SetEnvironmentVariable("HOME", home);
Directory.CreateDirectory(Path.Combine(home, "Documents"));

// a car on its way round, slowing down to a crawl at the end
var flagModule = new FlagModule();
var positions = new PositionModule();
positions.Init();
positions.NotifyRaceWinner += () => Console.WriteLine("Race winner!");
var flags = new Flags();
// Keys are the spline positions where minisectors start, one every quarter lap; the flag module
// collects speeds under them.
var averages = new Dictionary<float, List<int>> { [0f] = [], [0.25f] = [], [0.5f] = [], [0.75f] = [] };
var start = DateTime.Now;
// Between t+1 and t+2 the spline drops from 0.97 to 0.03, so the car crosses the line. The last
// two updates, 1.5 s apart at 15 and 5 km/h, keep it slow for over a second.
var updates = new (double Seconds, float Spline, int Kph)[] { (0, 0.90f, 220), (1, 0.97f, 230), (2, 0.03f, 210), (3, 0.10f, 190), (4, 0.11f, 15), (5.5, 0.11f, 5) };
// Starts just behind the first update, so the first step is a plain move forward.
var lastSpline = 0.88f;
// NaN means no minisector yet; CalculateFlags sets it through the ref.
var minisector = float.NaN;
List<int> minisectorKph = [];
var gameLaps = 7;
foreach (var (seconds, spline, kph) in updates)
{
    var now = start.AddSeconds(seconds);
    flagModule.CalculateFlags(CarLocation.Track, true, averages, ref minisector, ref minisectorKph, spline, kph, 3, true, now, ref flags);
    positions.CalculatePosition(true, RaceSessionType.RACE, false, false, lastSpline, spline, kph, false, gameLaps, gameLaps, CarLocation.Track, false, false, 4);
    // Counts the lap the way the game would, after the module has seen this update with the old
    // count.
    if (spline < lastSpline)
        gameLaps++;
    lastSpline = spline;
    Console.WriteLine($"t+{seconds}s spline {spline:0.00} {kph} km/h: laps {positions.Laps}, position {positions.CalculatedPosition:0.00}, yellow {flags.YellowFlag}, white {flags.WhiteFlag}");
}

var onboard = new CameraSetViewModel("Onboard", "Onboard");
onboard.Update(["Onboard0", "Onboard1", "Onboard2"]);
onboard.SetActive("Onboard", "Onboard1");
Console.WriteLine("Cameras: " + string.Join(", ", onboard.Cameras.Cast<CameraViewModel>().Select(c => c.CameraName + (c.IsActive ? " (live)" : ""))));

foreach (var track in new TrackDataList().Tracks.OrderBy(t => t.TrackId))
    Console.WriteLine($"Track {track.TrackId}: {track.TrackName}, pit lane {track.PitlaneTime} s, lap {track.AverageLaptime} s, {track.Turns.Count} turns");

var crash = new BroadcastingEvent { Type = BroadcastingCarEventType.Crash, TimeMs = 754000 };
// Crash at 754000 ms: the replay starts 7 s before, at 747 s, and runs 25 s.
new BroadcastingEventViewModel(crash, (e, from, length) => Console.WriteLine($"Replay of the {e.Type}: from {from / 1000} s for {length / 1000} s"))
    .PlayReplayCommand.Execute(null);

var cameras = new CameraDataViewModel();
// The constructor has already written four cameras; a fifth writes nothing until another is
// unchecked, which brings it back to four and writes the file.
cameras.FrontLeftWheelCameraChecked = true;
cameras.RearWingCameraChecked = false;
var cameraDev = Path.Combine(home, "Documents", "Assetto Corsa Competizione\\Config\\cameraDev.json");
Console.WriteLine($"Onboard cameras for the game: {File.ReadAllText(cameraDev).Length} bytes written to {cameraDev}");

// A 17-digit Steam ID; a short one such as 12345 is refused as "Invalid Steam ID".
var login = new Login(AppName.ACCTV, "ACCTV-example", new SteamBridge(76561198000000001), saveLoginFile: false);
var response = await login.ValidateLoginKey("3f2504e0-4f89-11d3-9a0c-0305e82c3301", ValidationMode.Steam);
Console.WriteLine($"Key check in Steam mode: {response.KeyState} ({response.LoginException?.Message ?? login.ValidationErrorMessage ?? "the licence server refused"})");
