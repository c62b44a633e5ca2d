using AccBroadcasting;
using AssettoCorsaSharedMemory;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Services;
using BELDANOR.Core.Services.Networking;
using BELDANOR.Core.Types.Net;
using Newtonsoft.Json;

namespace ACC.Tests;

/// <summary>
/// The services wired as an app wires them, fed by the game stand-ins, in a temporary home with the game's broadcasting.json
/// </summary>
internal sealed class GameRig : IDisposable
{
    /// <summary>
    /// The counter is shared by rigs in parallel tests. Interlocked gives each rig its own port,
    /// the first being 9001.
    /// </summary>
    private static int lastPort = 9000;

    public TempHome Home { get; }
    public AssettoCorsa Acc { get; } = new();
    public AccService AccService { get; }
    public BroadcastingGame Broadcast { get; }
    public BroadcastApiService BroadcastApi { get; }
    public NetClient Net { get; } = new();
    public AccDataSourceService DataSource { get; }
    public UtcTimeProvider Time { get; } = new();

    public GameRig(params string[] folders)
    {
        // the broadcasting stand-in is in-process: its port only tells the games apart
        var port = Interlocked.Increment(ref lastPort);
        // "Documents" is always created, and the caller's folders are added to it.
        Home = new TempHome(["Documents", .. folders]);
        Home.Write("Documents/Assetto Corsa Competizione/Config/broadcasting.json",
            $$"""{ "updListenerPort": {{port}}, "connectionPassword": "asd", "commandPassword": "" }""");
        Broadcast = new BroadcastingGame(port, "asd");
        BroadcastApi = new BroadcastApiService();
        AccService = new AccService(Acc);
        DataSource = new AccDataSourceService(AccService, Net);
    }

    public void Dispose()
    {
        AccService.Dispose();
        Home.Dispose();
    }

    /// <summary>
    /// Writes the pages of a live session on the track, the player's car first in carCoordinates
    /// </summary>
    public void Write(Physics physics, Graphics graphics, string track = "monza")
    {
        Acc.Write(new StaticInfo { Track = track, MaxFuel = 120 });
        Acc.Write(physics);
        Acc.Write(graphics);
    }

    /// <summary>
    /// FinalFF is non-zero, which the tests take as the pages being live.
    /// </summary>
    public static Physics LivePhysics => new()
    {
        WheelsPressure = [27, 27, 27, 27], AccG = [0, 0, 0], FinalFF = 0.5f, isEngineRunning = 1,
    };

    /// <summary>
    /// Car ids run from 1, and the player is id 1, so the first coordinate is the player's car.
    /// </summary>
    public static Graphics LiveGraphics(params accVec3[] cars) => new()
    {
        Status = AC_STATUS.AC_LIVE, carIDs = Enumerable.Range(1, cars.Length).ToArray(), playerCarID = 1, carCoordinates = cars,
    };

    public static accVec3 At(float x, float y, float z) => new() { x = x, y = y, z = z };

    /// <summary>
    /// Writes left, right and centre track-edge points (a straight along +Z, edges at x = -5 and 5) into the
    /// application's folder, where TrackPointLogger reads them; deleted again on Dispose
    /// </summary>
    public static IDisposable TrackPoints(string track)
    {
        // Track points go beside the running test executable.
        var folder = Path.Combine(Path.GetDirectoryName(Environment.ProcessPath)!, "Third Party", "track points", track);
        Directory.CreateDirectory(folder);
        foreach (var (ending, x) in new[] { (FileTypes.TrackPointsLeft, -5f), (FileTypes.TrackPointsRight, 5f), (FileTypes.TrackPointsCenter, 0f) })
        {
            // There are 11 points per edge, z from 0 to 100 m every 10 m.
            var points = Enumerable.Range(0, 11).Select(i => new NetVec3(x, 0, i * 10f)).ToList();
            File.WriteAllText(Path.Combine(folder, track + ending), JsonConvert.SerializeObject(points));
        }
        return new Deleting(folder);
    }

    private sealed class Deleting(string folder) : IDisposable
    {
        public void Dispose() => Directory.Delete(folder, true);
    }
}
