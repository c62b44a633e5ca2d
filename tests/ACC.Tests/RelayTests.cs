/*
 * Runs the networking stack end to end over loopback, against a Relay on an OS-chosen port with a
 * fixed password. Each test logs in one or more NetClient instances and polls with
 * Eventually.True, because replies and events arrive on other threads. Client records each
 * client's connection states and users lists into concurrent queues that the assertions read. The
 * last two tests feed the receiving client into AccDataSourceService and TrackCutService, with
 * game memory written by the test through AssettoCorsa.Write. xUnit builds a new instance per
 * test, so each test gets its own relay, and Dispose closes it.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using AssettoCorsaSharedMemory;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Manager;
using BELDANOR.Core.Services;
using BELDANOR.Core.Services.Networking;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;
using RelayServer;
using Xunit;
using Telemetry = BELDANOR.Core.Types.Net.Telemetry;

namespace ACC.Tests;

public sealed class RelayTests : IDisposable
{
    /// <summary>
    /// Shared by the relay and LoggedIn; any other password is refused with the message "Wrong
    /// password".
    /// </summary>
    private const string Password = "team secret";
    /// <summary>
    /// Port 0 lets the OS pick a free port, which the tests read back through relay.Port.
    /// </summary>
    private readonly Relay relay = new(0, Password);

    /// <summary>
    /// LeavingAndLosingTheServer has already disposed the relay mid-test, so for that test this is
    /// a second Dispose call.
    /// </summary>
    public void Dispose() => relay.Dispose();

    /// <summary>
    /// Holds the event history of one NetClient in concurrent queues, because the client raises its
    /// events on its own threads while the test thread polls.
    /// </summary>
    private sealed class Client
    {
        public NetClient Net { get; } = new();
        public ConcurrentQueue<ConnectionStateEventArgs> States { get; } = new();
        public ConcurrentQueue<UsersUpdate> Users { get; } = new();

        public Client()
        {
            // Subscribed in the constructor, before any Connect, so the Connecting state is
            // recorded too; LogInWithTheRightPassword asserts the full sequence.
            Net.ConnectionStateChanged += (_, e) => States.Enqueue(e);
            Net.UsersUpdated += (_, e) => Users.Enqueue(e.UsersUpdate);
        }

        /// <summary>
        /// Searches the whole history, so a state counts even after a later state has replaced it.
        /// </summary>
        public bool Has(ConnectionState state) => States.Any(s => s.State == state);
    }

    /// <summary>
    /// Connects with the relay's password and blocks until Connected has been raised, failing the
    /// test if it never is.
    /// </summary>
    private Client LoggedIn(string name)
    {
        var client = new Client();
        client.Net.Connect("127.0.0.1", relay.Port, name, Password);
        Eventually.True(() => client.Has(ConnectionState.Connected), name + " connected");
        return client;
    }

    [Fact]
    public void LogInWithTheRightPassword()
    {
        var client = LoggedIn("Jane");

        // Exactly two states, in this order: nothing else is raised between Connecting and a
        // successful login.
        Assert.Equal([ConnectionState.Connecting, ConnectionState.Connected], client.States.Select(s => s.State));
        Assert.True(client.Net.IsConnected);
        Assert.Equal("Jane", client.Net.Username);
        // A user who has sent no driver info is listed only among Spectators.
        Eventually.True(() => client.Users.Any(u => u.Spectators.SequenceEqual(["Jane"])), "the users list");
    }

    [Fact]
    public void WrongPasswordAndNoServerAreRefused()
    {
        var client = new Client();
        client.Net.Connect("127.0.0.1", relay.Port, "Jane", "guess");
        Eventually.True(() => client.Has(ConnectionState.Disconnected), "the refusal");
        Assert.Equal("Wrong password", client.States.Last().Message);
        Assert.False(client.Net.IsConnected);

        // Binding to port 0 and stopping at once yields a port that was free a moment ago, so the
        // connect attempt is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var lonely = new Client();
        lonely.Net.Connect("127.0.0.1", freePort, "Jane", Password);
        // Checked straight after Connect, without Eventually, so the Error state must already be
        // recorded when Connect returns.
        Assert.Equal((ConnectionState.Error, "Unable to connect!"), (lonely.States.Last().State, lonely.States.Last().Message));

        // a server that hangs up before its reply
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var dropped = new Client();
        dropped.Net.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "Jane", Password);
        // Accepting and disposing at once closes the socket before any login reply, which the
        // client must report as Disconnected.
        listener.AcceptTcpClient().Dispose();
        Eventually.True(() => dropped.Has(ConnectionState.Disconnected), "the lost connection");
        listener.Stop();
    }

    [Fact]
    public void TeammatesMessagesArriveAsTheirEvents()
    {
        var sender = LoggedIn("Jane");
        var receiver = LoggedIn("John");
        // Waits until the relay lists both users, so John is logged in before Jane sends anything.
        Eventually.True(() => receiver.Users.Any(u => u.Spectators.SequenceEqual(["Jane", "John"])), "both users in the list");

        var received = new ConcurrentQueue<object>();
        var net = receiver.Net;
        net.TelemetryReceived += (_, e) => received.Enqueue(e.Telemetry);
        net.TelemetryStatusChanged += (_, e) => received.Enqueue(e.TelemetryStatus);
        net.StrategyReceived += (_, e) => received.Enqueue(e.Strategy);
        net.StrategyHistoryReceived += (_, e) => received.Enqueue(e.History);
        net.StrategyUpdated += (_, e) => received.Enqueue(e.Update);
        net.TeamUpdated += (_, e) => received.Enqueue(e.TeamUpdate);
        net.SessionUpdateReceived += (_, e) => received.Enqueue(e.SessionUpdate);
        // This event carries no payload, so a new UserResetTeamInfo is queued in its place for the
        // comparison.
        net.TeamInfoReset += (_, _) => received.Enqueue(new UserResetTeamInfo());
        net.WeatherForecastUpdate += w => received.Enqueue(w);
        net.IncidentsUpdate += i => received.Enqueue(i);
        net.TrackLimitUpdate += t => received.Enqueue(t);

        // Passed by ref to every Fill call, so the seed carries over from one message to the next.
        var seed = 0;
        var sent = new[]
        {
            typeof(Telemetry), typeof(TelemetryStatus), typeof(Strategy), typeof(StrategyHistory), typeof(StrategyUpdate),
            typeof(TeamUpdate), typeof(SessionUpdate), typeof(UserResetTeamInfo), typeof(WeatherForecast), typeof(Incidents), typeof(TrackLimit),
        }.Select(type => (IMessage)BeldanorTypesTests.Fill(type, ref seed)).ToList();
        foreach (var message in sent)
            sender.Net.SendMessage(message);

        // The count must match before Zip pairs sent and received by position, so a message
        // arriving out of order fails the equivalence check.
        Eventually.True(() => received.Count == sent.Count, "every message");
        foreach (var (expected, actual) in sent.Zip(received))
            Assert.Equivalent(expected, actual, strict: true);
    }

    [Fact]
    public void UdpMessagesReachTheTeammate()
    {
        var sender = LoggedIn("Jane");
        var receiver = LoggedIn("John");
        var received = new ConcurrentQueue<Incidents>();
        receiver.Net.IncidentsUpdate += i => received.Enqueue(i);

        // the UDP endpoints are known to the relay once the clients' first ConnectionUDP has arrived
        Eventually.True(() =>
        {
            // Sent again on every poll, because a datagram sent before the relay knows the
            // endpoints is not passed on. The sleep gives each datagram time to arrive.
            sender.Net.SendMessageUdp(new Incidents { Count = 4 });
            Thread.Sleep(100);
            return !received.IsEmpty;
        }, "a datagram");
        // Every datagram sent carries Count 4, so the first one received is enough to check.
        Assert.Equal(4, received.First().Count);
    }

    [Fact]
    public void PingComesFromTheHeartbeatRoundTrip()
    {
        var client = LoggedIn("Jane");
        var pings = new ConcurrentQueue<long>();
        client.Net.PingTimeUpdated += (_, e) => pings.Enqueue(e.Ping);

        Eventually.True(() => !pings.IsEmpty, "a ping");
        // A loopback round trip must fall between 0 and 1000.
        Assert.InRange(pings.First(), 0, 1000);
    }

    [Fact]
    public void LeavingAndLosingTheServer()
    {
        var leaving = LoggedIn("Jane");
        var staying = LoggedIn("John");
        Eventually.True(() => staying.Users.Any(u => u.Spectators.Count == 2), "both users in the list");

        // a user that sends its driver info is listed under Drivers, for every client
        var jane = new Driver("Jane", "Doe", 7);
        leaving.Net.SendMessage(new UpdateUserInfo(jane));
        foreach (var client in new[] { leaving, staying })
            Eventually.True(() => client.Users.Any(u => u.Drivers.SequenceEqual([jane]) && u.Spectators.SequenceEqual(["John"])), "Jane as a driver");

        leaving.Net.Disconnect();
        // The latest list must drop Jane from both Drivers and Spectators.
        Eventually.True(() => staying.Users.Last() is { Drivers: [], Spectators: ["John"] }, "the shorter users list");
        Eventually.True(() => leaving.Has(ConnectionState.Disconnected), "the leaver disconnected");

        // Closing the relay mid-test must reach the remaining client as Disconnected, with
        // IsConnected false.
        relay.Dispose();
        Eventually.True(() => staying.Has(ConnectionState.Disconnected), "the lost server");
        Assert.False(staying.Net.IsConnected);
    }

    [Fact]
    public void TheLocalGameWhileItRunsElseTheTeammatesCarAsRemoteAccData()
    {
        var teammate = LoggedIn("Jane");
        var client = LoggedIn("John");
        var acc = new AssettoCorsa();
        using var accService = new AccService(acc);
        var dataSource = new AccDataSourceService(accService, client.Net);
        var handedOn = new ConcurrentQueue<AccData>();
        // handedOn collects everything the data source passes on, local and remote.
        dataSource.TelemetryAccData += handedOn.Enqueue;
        var ticks = 0;
        // Counts AccService's 10 Hz reads; Interlocked because the event is raised off the test
        // thread.
        accService.AccData10Hz += _ => Interlocked.Increment(ref ticks);
        var received = new ConcurrentQueue<TelemetryEventArgs>();
        client.Net.TelemetryReceived += (_, e) => received.Enqueue(e);

        // the local game is live: the teammate's telemetry (handled before `received` sees it) is not handed on
        acc.Write(new Graphics { Status = AC_STATUS.AC_LIVE });
        // Waits until the data source has passed on the live state, so it knows the game is
        // running before the teammate sends.
        Eventually.True(() => handedOn.Any(d => d.GameStatus == AC_STATUS.AC_LIVE), "the live game");
        teammate.Net.SendMessage(new Telemetry { Track = "imola" });
        Eventually.True(() => received.Count == 1, "the telemetry");
        // While the game is live, none of the data passed on is remote.
        Assert.DoesNotContain(handedOn, d => d.IsRemote);

        // the local game is off: the teammate's data only, once it arrives
        acc.Write(new Graphics { Status = AC_STATUS.AC_OFF });
        // Waits until the off state has been passed on before the teammate's telemetry is sent.
        Eventually.True(() => handedOn.Last().GameStatus == AC_STATUS.AC_OFF, "the game off");
        teammate.Net.SendMessage(new Telemetry
        {
            Track = "spa", Speed = 212, Fuel = 48, MaxFuel = 120, InPitLane = true, GameStatus = AC_STATUS.AC_LIVE,
            CarPosition = new NetVec3(10, 2, -30), TyrePressure = new Wheels(27.1f, 27.2f, 27.3f, 27.4f),
            TyreTemp = new Wheels(80, 81, 82, 83), TrackLimitWarnings = 2, TimeGained = "0.4", Position = 3,
        });

        // Once the first remote AccData appears, the test waits for more than two further local
        // reads. For example, if ticks reads 40, it waits until 43. Any fallback to local data
        // during those reads would then show in the check that follows.
        Eventually.True(() => handedOn.Any(d => d.IsRemote), "the teammate's AccData");
        var seenTicks = Volatile.Read(ref ticks);
        Eventually.True(() => Volatile.Read(ref ticks) > seenTicks + 2, "more local reads");
        // Everything from the first remote item on must be remote, even though local reads went on
        // meanwhile.
        var remote = handedOn.SkipWhile(d => !d.IsRemote).ToList();
        Assert.All(remote, d => Assert.True(d.IsRemote));
        var data = remote[0];
        // Telemetry fields are spread over the AccData parts: Track and MaxFuel go to StaticInfo,
        // Speed and Fuel go to Physics, and InPitLane true becomes isInPitLane 1 in Graphics.
        Assert.Equal(("spa", 212f, 48f, 120f, 1), (data.StaticInfo.Track, data.Physics.SpeedKmh, data.Physics.Fuel, data.StaticInfo.MaxFuel, data.Graphics.isInPitLane));
        Assert.Equal(AC_STATUS.AC_LIVE, data.GameStatus);
        // CarPosition becomes the first entry of carCoordinates.
        Assert.Equal((10f, 2f, -30f), (data.Graphics.carCoordinates[0].x, data.Graphics.carCoordinates[0].y, data.Graphics.carCoordinates[0].z));
        Assert.Equal([27.1f, 27.2f, 27.3f, 27.4f], data.Physics.WheelsPressure);
        Assert.Equal(((byte)2, "0.4"), (data.Custom.TrackLimitWarnings, data.Custom.TimeGained));

        // TelemetryManager builds its telemetry from the raw event, so TyreTemp and Position are
        // checked there.
        var telemetry = TelemetryManager.CreateTelementry(received.Last(), true);
        Assert.Equal([80f, 81, 82, 83], telemetry.TyreTemps);
        Assert.Equal((48f, 120f, 3), (telemetry.Fuel, telemetry.MaxFuel, telemetry.Position));

        // the local game runs again
        acc.Write(new Graphics { Status = AC_STATUS.AC_LIVE });
        // With the game live again, the newest data passed on is local once more.
        Eventually.True(() => handedOn.Last() is { IsRemote: false, GameStatus: AC_STATUS.AC_LIVE }, "the local data again");
    }

    [Fact]
    public void TrackCutsOfTheTeammateAndFromTheGamesLog()
    {
        var teammate = LoggedIn("Jane");
        var client = LoggedIn("John");
        var acc = new AssettoCorsa();
        using var accService = new AccService(acc);
        // An empty temp file serves as the game log; the lines appended below are read by
        // KunosLogService.
        var log = Path.GetTempFileName();
        var kunosLog = new KunosLogService(log);
        // the data source reads each tick before InGameService: once NotInGame is raised, it takes the teammate's data
        var dataSource = new AccDataSourceService(accService, client.Net);
        var inGame = new InGameService(accService);
        using var trackCut = new TrackCutService(dataSource, inGame, kunosLog);
        var seenLive = false;
        var leftGame = false;
        // The |= keeps the flag true once any live read has been seen.
        accService.AccData10Hz += data => seenLive |= data.GameStatus == AC_STATUS.AC_LIVE;
        inGame.NotInGame += () => leftGame = true;
        var cuts = new ConcurrentQueue<TrackCutData>();
        var boxThisLap = new ConcurrentQueue<TrackCutData>();
        trackCut.TrackCut += cuts.Enqueue;
        trackCut.BoxThisLap += boxThisLap.Enqueue;

        teammate.Net.SendMessage(new Telemetry { TrackLimitWarnings = 2, TimeGained = "0.3" });
        Eventually.True(() => !cuts.IsEmpty, "the teammate's track cut");
        Assert.Equal((2, "0.3"), (cuts.First().WarningCount, cuts.First().TimeGain));
        teammate.Net.SendMessage(new Telemetry { TrackLimitWarnings = 2, TimeGained = "0.3" });
        // The same count and time gain sent again raises no second cut; the sleep gives it time to
        // show up if it would.
        Thread.Sleep(300);
        Assert.Single(cuts);
        // leaving the game (InGameService's NotInGame) makes the same count a new track cut
        acc.Write(new Graphics { Status = AC_STATUS.AC_LIVE });
        // The game must be seen live first, so that switching it off counts as leaving the game.
        Eventually.True(() => seenLive, "the game going live");
        acc.Write(new Graphics { Status = AC_STATUS.AC_OFF });
        Eventually.True(() => leftGame, "leaving the game");
        teammate.Net.SendMessage(new Telemetry { TrackLimitWarnings = 2, TimeGained = "0.3" });
        Eventually.True(() => cuts.Count == 2, "the track cut after leaving the game");

        File.AppendAllText(log, "Server>[RACE LOGGING] >> Cut time +0.234 penalty added (2/3)\n");
        Eventually.True(() => cuts.Count == 3, "the logged track cut");
        // The time gain is passed on as a number, so "+0.234" becomes "0.234", and "-0.150" below
        // becomes "-0.15".
        Assert.Equal((1, "0.234"), (cuts.Last().WarningCount, cuts.Last().TimeGain));
        File.AppendAllText(log, "Server>[RACE LOGGING] >> Cut time -0.150 penalty added (1/3)\n");
        Eventually.True(() => cuts.Count == 4, "the logged time given back");
        Assert.Equal((2, "-0.15"), (cuts.Last().WarningCount, cuts.Last().TimeGain));

        // A limit warning at 3 of 3 with a penalty raises BoxThisLap with BoxBoxBox set.
        File.AppendAllText(log, "Server>CameraOnBoard>CameraBase>KunosLogWarning>TRACK LIMITS! Car 7 T:52 LIMIT WARNINGS: 3/3 PENALTIES:   1\n");
        Eventually.True(() => !boxThisLap.IsEmpty, "box this lap");
        Assert.True(boxThisLap.First().BoxBoxBox);
        // Group 2 of the Warning match holds the penalties figure "1" from the line above.
        Assert.True(kunosLog.TryReadLogFile(KunosLogType.Warning, out var warning));
        Assert.Equal("1", warning.Match.Groups[2].Value);
        // Disposed by hand rather than with using, after the last read of the log.
        kunosLog.Dispose();
    }
}
