/*
 * Exercises the ACCTV broadcasting, custom-data and car modules by building each object directly,
 * feeding it literal inputs and checking the values it derives. Most tests trace state through a
 * sequence of calls, such as flag timers across timestamps, laps across the line, or stints opened
 * and closed around a pit stop, so the order of calls in each test matters. The flag test drives
 * two implementations through one delegate, with ref state carried from call to call. The stint
 * test sets the static Globals.Time, which is shared with any code that reads it.
 */
using System.ComponentModel;
using System.Text.Json;
using ACCTV.Broadcasting;
using ACCTV.Custom;
using ACCTV.Custom.LFM;
using ACCTV.Datatypes;
using ACCTV.Interfaces.Car;
using ACCTV.Library.Car;
using ACCTV.Library.Custom;
using ACCTV.Library.Exceptions;
using ACCTV.Library.Modules.Car;
using ACCTV.Network;
using ACCTV.Network.Structs;
using Xunit;
using Login = ACCTV.Library.Login;

namespace ACC.Tests;

public class AcctvTests
{
    /// <summary>
    /// Each case checks the lead-in and the length the replay command uses for one event type, both
    /// turned into milliseconds: a Crash at 600000 ms replays from 600000 - 7 * 1000 = 593000 for
    /// 25 * 1000 = 25000 ms.
    /// </summary>
    [Theory]
    [InlineData(BroadcastingCarEventType.Crash, 7, 25)]
    [InlineData(BroadcastingCarEventType.BestSessionLap, 10, 6)]
    [InlineData(BroadcastingCarEventType.LapCompleted, 20, 20)]
    [InlineData(BroadcastingCarEventType.LiveFinish, 5, 10)]
    [InlineData(BroadcastingCarEventType.LiveStart, 5, 20)]
    public void ReplayWindowOfAnEvent(BroadcastingCarEventType type, float secondsBefore, float seconds)
    {
        var evt = new BroadcastingEvent { Type = type, TimeMs = 600000 };
        (BroadcastingEvent Evt, float Start, float Length)? replay = null;
        // The callback records its three arguments; if the command never calls it, replay stays
        // null and the assertion fails.
        var viewModel = new BroadcastingEventViewModel(evt, (e, start, length) => replay = (e, start, length));

        viewModel.PlayReplayCommand.Execute(null);

        Assert.Equal((evt, 600000 - secondsBefore * 1000, seconds * 1000), replay);
    }

    /// <summary>
    /// Update turns the game's raw camera names into display names while CameraRealName keeps the
    /// raw ones, and SetActive marks a set active only for the set names it covers.
    /// </summary>
    [Fact]
    public void CameraSetUpdatesAndActiveCamera()
    {
        var onboard = new CameraSetViewModel("Onboard", "Onboard cameras");
        onboard.Update(["Onboard0", "Onboard1", "Cam9"]);
        // Onboard0 and Onboard1 get display names, while the unmatched Cam9 keeps its raw name.
        Assert.Equal(["Onboard", "Rear Splitter", "Cam9"], onboard.Cameras.Cast<CameraViewModel>().Select(c => c.CameraName));
        onboard.Update(["Onboard1", "Onboard2"]);
        // A second Update replaces the list instead of appending to it, leaving two cameras.
        Assert.Equal(["Onboard1", "Onboard2"], onboard.Cameras.Select(c => c.CameraRealName));

        onboard.SetActive("Onboard", "Onboard2");
        Assert.True(onboard.IsActive);
        // Only the camera whose raw name matches, the second one, is active.
        Assert.Equal([false, true], onboard.Cameras.Cast<CameraViewModel>().Select(c => c.IsActive));
        onboard.SetActive("Drivable", "Chase");
        // Activating a camera of another set clears the set and every camera in it.
        Assert.False(onboard.IsActive || onboard.Cameras.Cast<CameraViewModel>().Any(c => c.IsActive));

        var special = new CameraSetViewModel("Special", "Special");
        // The Special set counts as active for each of these four set names and, as the last check
        // shows, not for Onboard.
        foreach (var set in new[] { "Helicam", "PITLANE", "set1", "set2" })
        {
            special.SetActive(set, "cam");
            // The set name doubles as the assertion's message, so a failure names the set that was
            // not recognised.
            Assert.True(special.IsActive, set);
        }
        special.SetActive("Onboard", "Onboard0");
        Assert.False(special.IsActive);
    }

    /// <summary>
    /// AccNationality turns the two-letter origin code into the game's Nationality value, and falls
    /// back to -1 for a code it has no match for or when no origin is given.
    /// </summary>
    [Fact]
    public void LfmDriverNationality()
    {
        var driver = JsonSerializer.Deserialize<Driver>("""{ "origin": "DE", "team": "Red Falcons", "rating": 1820, "safety_rating": "A2" }""")!;
        Assert.Equal(Nationality.Germany, driver.AccNationality);

        driver.Nationality = "xx";
        // The same -1 comes back after the code is changed by hand to one with no match.
        Assert.Equal((Nationality)(-1), driver.AccNationality);
        Assert.Equal((Nationality)(-1), JsonSerializer.Deserialize<Driver>("""{ "team": "Red Falcons" }""")!.AccNationality);
    }

    /// <summary>
    /// The built-in track list must hold 19 tracks numbered 1 to 19, each with map sizes, pit lane
    /// and lap times, and turn markers.
    /// </summary>
    [Fact]
    public void TrackListWithTurnsTimesAndMaps()
    {
        var tracks = new TrackDataList().Tracks;

        Assert.Equal(19, tracks.Count);
        // Order sorts the ids first, so the list's own order does not matter, but a duplicate or a
        // gap fails.
        Assert.Equal(Enumerable.Range(1, 19), tracks.Select(t => t.TrackId).Order());
        var monza = tracks.Single(t => t.TrackName == "Monza Circuit");
        Assert.Equal((3, 800, 600), (monza.TrackId, monza.Width, monza.Height));
        Assert.True(monza.PitlaneTime > 0 && monza.AverageLaptime > 0);
        Assert.Equal(0.15244846f, tracks.Single(t => t.TrackId == 9).Turns["SF/1"]);
        // On every track that has turn markers, the largest marker value is exactly 1f; the Where
        // skips tracks without markers.
        Assert.All(tracks.Where(t => t.Turns.Count > 0), t => Assert.Equal(1f, t.Turns.Values.Max()));
    }

    /// <summary>
    /// One signature for both the static FlagCalculation.CalculateFlags and
    /// FlagModule.CalculateFlags, so the same steps run against each; the ref parameters carry the
    /// minisector state and the flags from one call to the next.
    /// </summary>
    private delegate void CalculateFlags(CarLocation location, bool racing, Dictionary<float, List<int>> avgSplineKph, ref float avgSpline,
        ref List<int> currentMiniKph, float splinePosition, int kph, int gear, bool noRecentPitstop, DateTime now, ref Flags flags);

    /// <summary>
    /// The flags need the car to stay slow for more than a second: the last fast reading is at 0 s,
    /// so at 0.5 s nothing is set and at 1.2 s both flags are.
    /// </summary>
    [Fact]
    public void YellowAndWhiteFlagsAfterASecondBelowTheThresholds()
    {
        var module = new FlagModule();
        // Each implementation gets its own fresh flags, averages and minisector state below, so
        // the two runs do not affect each other.
        foreach (CalculateFlags calculate in new CalculateFlags[] { FlagCalculation.CalculateFlags, module.CalculateFlags })
        {
            var flags = new Flags();
            // Average speeds are kept per minisector, keyed by spline position; the two keys 0 and
            // 0.5 start with no samples.
            var averages = new Dictionary<float, List<int>> { [0f] = [], [0.5f] = [] };
            var start = new DateTime(2026, 6, 1, 14, 0, 0);
            var minisector = float.NaN;
            List<int> minisectorKph = [];
            // Fixes racing, gear 3 and no recent pitstop, and turns an offset in seconds into the
            // timestamp, so calls differ only in time, speed, location and spline.
            void At(double seconds, int kph, CarLocation location = CarLocation.Track, float spline = 0.5f) =>
                calculate(location, true, averages, ref minisector, ref minisectorKph, spline, kph, 3, true, start.AddSeconds(seconds), ref flags);

            At(0, 150);
            At(0.5, 10);
            Assert.False(flags.YellowFlag || flags.WhiteFlag);
            At(1.2, 10);
            Assert.True(flags.YellowFlag && flags.WhiteFlag);
            // In the pit lane both flags clear, even at 10 km/h.
            At(2, 10, CarLocation.PitLane);
            Assert.False(flags.YellowFlag || flags.WhiteFlag);
            At(2.5, 35);
            At(3.6, 35);
            // 35 km/h held for 1.1 s, from 2.5 s to 3.6 s, is slow enough for the white flag but
            // not for the yellow one.
            Assert.False(flags.YellowFlag);
            Assert.True(flags.WhiteFlag);

            // once a lap at 200 km/h has set the minisectors' average speed, 50 km/h is too slow
            flags = new Flags();
            // Only the flags and the minisector are reset here; the averages are not.
            minisector = float.NaN;
            At(10, 200, spline: 0f);
            At(11, 200, spline: 0.5f);
            At(12, 200, spline: 0f);
            At(12.5, 50, spline: 0f);
            At(13.6, 50, spline: 0f);
            Assert.True(flags.YellowFlag && flags.WhiteFlag);
        }
    }

    /// <summary>
    /// CalculatedPosition is the lap count plus the spline position, so crossing the line from 0.96
    /// to 0.02 with 3 laps gives 4 laps and 4.02.
    /// </summary>
    [Fact]
    public void LapsWinnerAndPitLane()
    {
        var positions = new PositionModule();
        positions.Init();
        var winner = 0;
        positions.NotifyRaceWinner += () => winner++;

        positions.CalculatePosition(true, RaceSessionType.RACE, false, false, 0.96f, 0.02f, 200, false, 3, 3, CarLocation.Track, false, false, 2);
        Assert.Equal((4, 4.02f), (positions.Laps, positions.CalculatedPosition));
        positions.CalculatePosition(true, RaceSessionType.RACE, false, false, 0.02f, 0.5f, 200, false, 4, 4, CarLocation.Track, false, false, 2);
        Assert.Equal(4.5f, positions.CalculatedPosition);

        // With the fourth flag set and the last argument 1, crossing the line raises
        // NotifyRaceWinner once and marks the race finished.
        positions.CalculatePosition(true, RaceSessionType.RACE, false, true, 0.97f, 0.01f, 200, false, 4, 4, CarLocation.Track, false, false, 1);
        Assert.Equal(1, winner);
        Assert.True(positions.RaceFinished);

        positions.Init();
        // After Init, a car that is not racing and stands in the pit lane at spline 0.3 gets -2
        // laps, and the spline is subtracted instead of added: -2 - 0.3 = -2.3.
        positions.CalculatePosition(false, RaceSessionType.RACE, false, false, 0.3f, 0.3f, 40, false, 0, 0, CarLocation.PitLane, false, false, 5);
        Assert.Equal((-2, -2.3f), (positions.Laps, positions.CalculatedPosition));
    }

    /// <summary>
    /// Minimal driver whose Stints collection is its own StintList, so the stints the module adds
    /// can be checked through StintList; LastStint is null while the list is empty.
    /// </summary>
    private sealed class TestDriver(bool driving = false) : IDriverViewModel
    {
        public List<IStint> StintList { get; } = [];
        public ICollection<IStint> Stints => StintList;
        public IStint? LastStint => StintList.LastOrDefault();
        public bool Driving { get; } = driving;
    }

    /// <summary>
    /// A pit stop ends the first driver's stint at pit entry and opens the second driver's at pit
    /// exit; the test then checks which driver a stop records and how mandatory stops are counted.
    /// </summary>
    [Fact]
    public void StintsPitStopsAndDriverSwaps()
    {
        var module = new PitstopModule();
        module.Init();
        var first = new TestDriver(driving: true);
        var second = new TestDriver();
        var start = new DateTime(2026, 6, 1, 14, 0, 0);

        module.CalculateStint(first, [first, second], true, start);
        // With the first driver driving, the first call opens one module stint and one driver
        // stint, both starting at the given time.
        Assert.Equal(start, Assert.Single(module.Stints).Start);
        Assert.Equal(start, Assert.Single(first.StintList).Start);

        var stop = new PitstopEntry { PitEntryTime = start.AddMinutes(50), PitExitTime = start.AddMinutes(51), Lap = 30, MandatoryValid = true };
        module.Pitstops.Add(stop);
        module.CalculateStint(second, [first, second], false, start.AddMinutes(52));
        // Calling again a minute later opens no further stint, as the Single checks below confirm.
        module.CalculateStint(second, [first, second], false, start.AddMinutes(53));
        Assert.Equal((start.AddMinutes(50), 30), (first.StintList[0].Stop, first.StintList[0].StopLap));
        Assert.Equal(start.AddMinutes(50), module.Stints[0].Stop);
        // The new stint starts at the pit exit, on lap 31, one after the stop's lap 30.
        Assert.Equal((start.AddMinutes(51), 31), (module.CurrentStint.Start, module.CurrentStint.StartLap));
        Assert.Equal(start.AddMinutes(51), Assert.Single(second.StintList).Start);
        // StintHistory holds the closed stint object itself, not a copy.
        Assert.Same(module.Stints[0], Assert.Single(module.StintHistory));
        Assert.True(stop.StintStarted);

        module.NewDriver(first, start.AddMinutes(51.5), 100000);
        Assert.Same(first, stop.NewDriver);
        // A later NewDriver call does not replace the driver already recorded for the stop.
        module.NewDriver(second, start.AddMinutes(60), 100000);
        Assert.Same(first, stop.NewDriver);

        // OldDriver leaves the recorded new driver as it was; CurrentStopDriverSwap below then
        // sets both drivers.
        module.OldDriver(first);
        Assert.Same(first, module.CurrentPitstop.NewDriver);
        module.CurrentStopDriverSwap(first, second);
        Assert.Equal((first, second), (module.CurrentPitstop.OldDriver, module.CurrentPitstop.NewDriver));

        module.MandatoryPitstops = 2;
        // One valid mandatory stop is done, so with two required, one is left.
        Assert.Equal((1, 1), (module.MandatoryStopsDone, module.StopsToDo));
        module.StopsToDoOffset = 1;
        // The offset adds to the stops left, 1 + 1 = 2, and is shown with its sign as "+1".
        Assert.Equal((2, "+1"), (module.StopsToDo, module.StopsToDoOffsetString));
        module.StopsToDoOffset = -3;
        // An offset of -3 leaves no stops to do.
        Assert.False(module.HasStopsToDo);
    }

    /// <summary>
    /// Standing time adds up every stop-to-go interval, and UpdateTime counts an open interval up
    /// to the time given: 3 s while still stopped, then 5 s plus 2 s = 7 s, with the later
    /// UpdateTime adding nothing while the car moves.
    /// </summary>
    [Fact]
    public void StandstillInThePitBox()
    {
        var entry = new PitstopEntry();
        var t = new DateTime(2026, 6, 1, 14, 0, 0);

        entry.Stop(t);
        entry.UpdateTime(t.AddSeconds(3));
        Assert.Equal(TimeSpan.FromSeconds(3), entry.StandingTimeSpan);
        entry.Go(t.AddSeconds(5));
        entry.Stop(t.AddSeconds(10));
        entry.Go(t.AddSeconds(12));
        entry.UpdateTime(t.AddSeconds(20));
        Assert.Equal(TimeSpan.FromSeconds(7), entry.StandingTimeSpan);
    }

    /// <summary>
    /// An open stint's Duration runs up to the static Globals.Time, here 10 minutes after its
    /// start; PitExit closes it at 5 minutes on lap 12 and raises StintFinished once.
    /// </summary>
    [Fact]
    public void StintDurationAndFinish()
    {
        var start = new DateTime(2026, 6, 1, 14, 0, 0);
        var stint = new Stint(start, 1);
        var finished = 0;
        stint.StintFinished += () => finished++;

        Globals.Time = start.AddMinutes(10);
        Assert.Equal(TimeSpan.FromMinutes(10), stint.Duration);
        stint.PitExit(start.AddMinutes(5), 12);
        Assert.Equal((TimeSpan.FromMinutes(5), 12, 1), (stint.Duration, stint.StopLap, finished));
    }

    /// <summary>
    /// Steam-mode validation returns KeyState.Error at each check: no running client, a malformed
    /// key, a short Steam id and an unreachable server, and each failure leaves its message in
    /// ValidationErrorMessage.
    /// </summary>
    [Fact]
    public async Task LicenceKeyChecksInSteamMode()
    {
        var key = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

        var notRunning = new Login(AppName.ACCTV, "ACCTV-test", new SteamBridge(), false);
        var response = await notRunning.ValidateLoginKey(key, ValidationMode.Steam);
        Assert.Equal(KeyState.Error, response.KeyState);
        // Without an id, the bridge leads to SteamNotRunningException, and its message is the one
        // the login keeps.
        Assert.IsType<SteamNotRunningException>(response.LoginException);
        Assert.Equal(response.LoginException.Message, notRunning.ValidationErrorMessage);

        var login = new Login(AppName.ACCTV, "ACCTV-test", new SteamBridge(76561198000000001), false);
        Assert.Equal(KeyState.Error, (await login.ValidateLoginKey("not a key", ValidationMode.Steam)).KeyState);
        Assert.Equal("Invalid Activation Key", login.ValidationErrorMessage);

        var shortId = new Login(AppName.ACCTV, "ACCTV-test", new SteamBridge(12345), false);
        Assert.Equal(KeyState.Error, (await shortId.ValidateLoginKey(key, ValidationMode.Steam)).KeyState);
        Assert.Equal("Invalid Steam ID", shortId.ValidationErrorMessage);

        // a well-formed key goes to the licence server, which cannot be reached here: refused
        var refused = await new Login(AppName.ACCTV, "ACCTV-test", new SteamBridge(76561198000000001), false).ValidateLoginKey(key, ValidationMode.Steam);
        // Even when refused, the response carries the Steam id the bridge gave.
        Assert.Equal((KeyState.Error, 76561198000000001ul), (refused.KeyState, refused.SteamId));

        var unbind = new Login(AppName.ACCTV, "ACCTV-test");
        // Removing a binding checks the key's form first: "123" gives Invalid Activation Key,
        // while a well-formed key gets Unknown error here.
        Assert.Equal(KeyState.Error, (await unbind.DeleteSteamBindingRequest("123")).KeyState);
        Assert.Equal("Invalid Activation Key", unbind.ValidationErrorMessage);
        Assert.Equal(KeyState.Error, (await unbind.DeleteSteamBindingRequest(key)).KeyState);
        Assert.Equal("Unknown error", unbind.ValidationErrorMessage);
    }
}
