/*
 * Checks the BELDANOR core types on their own, without running services. A reflection helper,
 * Fill, gives every settable member of a type a distinct value, which lets one test write and read
 * back every team message type. The other tests build telemetry from local pages and from a
 * teammate's data, look up tracks, and compare weather, track cut, session, pit time and delay
 * values against literal inputs.
 */
using System.Collections;
using System.Reflection;
using AssettoCorsaSharedMemory;
using ACCTV.Network;
using ACCTV.Network.Structs;
using BELDANOR.Core.Enums;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Manager;
using BELDANOR.Core.Services.Hud;
using BELDANOR.Core.Services.Networking;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;
using Xunit;
using Telemetry = BELDANOR.Core.Types.Net.Telemetry;

namespace ACC.Tests;

public class BeldanorTypesTests
{
    /// <summary>
    /// A value of the given type with every settable member filled, each with a value of its own
    /// </summary>
    internal static object Fill(Type type, ref int seed)
    {
        // seed goes up before every value and is passed by ref through nested calls, so no two
        // members of one object share a number: a first int gets 1 and a float after it gets 2.25.
        seed++;
        if (type == typeof(int)) return seed;
        if (type == typeof(long)) return (long)seed;
        if (type == typeof(byte)) return (byte)seed;
        if (type == typeof(float)) return seed + 0.25f;
        if (type == typeof(double)) return seed + 0.5;
        // Bools alternate with the seed, so consecutive bool members differ.
        if (type == typeof(bool)) return seed % 2 == 0;
        if (type == typeof(string)) return "text " + seed;
        if (type == typeof(TimeSpan)) return TimeSpan.FromMinutes(seed);
        if (type == typeof(DateTime)) return new DateTime(2026, 1, 1).AddMinutes(seed);
        // seed % 3 + 1 keeps the number between 1 and 3; Enum.ToObject does not check that the
        // enum names such a value.
        if (type.IsEnum) return Enum.ToObject(type, seed % 3 + 1);
        // BodyWorkDamage is built from four consecutive numbers rather than through the
        // constructor and setter path below.
        if (type == typeof(BodyWorkDamage)) return new BodyWorkDamage([seed, seed + 1, seed + 2, seed + 3]);
        // Lists get two elements, each filled in turn.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type)!;
            list.Add(Fill(type.GetGenericArguments()[0], ref seed));
            list.Add(Fill(type.GetGenericArguments()[0], ref seed));
            return list;
        }
        // The constructor with the most parameters is used and its arguments are filled; a struct
        // that declares none has no reported constructor and falls back to
        // Activator.CreateInstance.
        var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
        var args = new List<object?>();
        foreach (var parameter in ctor?.GetParameters() ?? [])
            args.Add(Fill(parameter.ParameterType, ref seed));
        var value = ctor is null ? Activator.CreateInstance(type)! : ctor.Invoke(args.ToArray());
        // Every public setter is then filled too, so a property may end with a value other than
        // the one the constructor was given.
        foreach (var property in type.GetProperties().Where(p => p.SetMethod is { IsPublic: true }))
            property.SetValue(value, Fill(property.PropertyType, ref seed));
        return value;
    }

    /// <summary>
    /// Finds every value type implementing IMessage, writes a filled instance with ToNetBytes and
    /// reads it back with its static FromNetByte method, so a field that is written but not read,
    /// or read in another order, fails.
    /// </summary>
    [Fact]
    public void EveryTeamMessageReadsBackWhatWasWritten()
    {
        var messageTypes = typeof(IMessage).Assembly.GetTypes()
            .Where(t => typeof(IMessage).IsAssignableFrom(t) && t.IsValueType).ToList();
        // Exactly 23 message types are expected; adding or removing one means changing this count.
        Assert.Equal(23, messageTypes.Count);
        foreach (var type in messageTypes)
        {
            var seed = 0;
            var sent = Fill(type, ref seed);
            using var ms = new MemoryStream();
            ((IMessage)sent).ToNetBytes(new BinaryWriter(ms));
            ms.Position = 0;
            // Single fails the test if a type has no public static method starting with
            // FromNetByte, or more than one.
            var read = type.GetMethods(BindingFlags.Public | BindingFlags.Static).Single(m => m.Name.StartsWith("FromNetByte"));
            var received = read.Invoke(null, [new BinaryReader(ms)]);
            // The read must consume exactly the bytes that were written.
            Assert.Equal(ms.Length, ms.Position);
            // strict means the received value may hold no members the sent one lacks, as well as
            // matching every member.
            Assert.Equivalent(sent, received, strict: true);
        }
    }

    [Fact]
    public void TeamMessagesAreBigEndian()
    {
        using var ms = new MemoryStream();
        var bw = new BinaryWriter(ms);
        new ConnectionUDP(0x01020304).ToNetBytes(bw);
        // The most significant byte is written first; BinaryWriter's own int order would put 4
        // first.
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, ms.ToArray());
    }

    /// <summary>
    /// CreateTelementry builds the same telemetry from two sources, the local game pages and a
    /// teammate's network Telemetry, and returns an all-default value for a null teammate message.
    /// </summary>
    [Fact]
    public void TelemetryFromLocalAndTeammateData()
    {
        var accData = new AccData(
            new Graphics { rainTyres = 1, currentTyreSet = 3, position = 7, usedFuel = 12, fuelEstimatedLaps = 9, distanceTraveled = 1500, carCoordinates = [] },
            new StaticInfo { Track = "monza", MaxFuel = 120 },
            new Physics
            {
                tyreTemp = [80, 81, 82, 83], BrakeTemp = [400, 401, 402, 403], WheelsPressure = [27.5f, 27.6f, 27.7f, 27.8f],
                padLife = [28, 28, 29, 29], CarDamage = [1, 2, 3, 4, 10], suspensionDamage = [0, 0.1f, 0, 0],
                WheelSlip = [0, 0, 0.2f, 0.2f], Fuel = 55, frontBrakeCompound = 1, rearBrakeCompound = 2,
            },
            default, AC_STATUS.AC_LIVE);

        var local = TelemetryManager.CreateTelementry(accData, true);

        Assert.Equal([80f, 81, 82, 83], local.TyreTemps);
        Assert.Equal([400f, 401, 402, 403], local.BrakeTemps);
        // Brake compounds fill eight slots, with the front compound in the first two and the rear
        // one in the last two: 1 and 2 locally, FrontPad 3 and RearPad 4 for the teammate.
        Assert.Equal([1, 1, 0, 0, 0, 0, 2, 2], local.BrakeCompound);
        Assert.Equal(10, local.Damage[4]);
        // rainTyres 1 gives TyreCompound 1, as HasWetTyre does for the teammate below.
        Assert.Equal((55f, 120f, 12f, 7, 1, 3), (local.Fuel, local.MaxFuel, local.UsedFuel, local.Position, local.TyreCompound, local.TyreSet));
        Assert.True(local.IsInPitlane);
        Assert.False(local.IsPhysicsDefault);

        var teammate = new Telemetry
        {
            TyreTemp = new Wheels(70, 71, 72, 73), BrakeTemp = new Wheels(300, 301, 302, 303), TyrePressure = new Wheels(26, 26, 27, 27),
            PadWear = new Wheels(27, 27, 28, 28), BodyworkDamage = new BodyWorkDamage([1, 2, 3, 4]), SuspensionDamage = new Wheels(0, 0, 0.5f, 0),
            PressureLoss = new Wheels(0.1f, 0, 0, 0), WheelSlip = new Wheels(0, 0, 0, 0), HasWetTyre = true, FrontPad = 3, RearPad = 4,
            CurrentTyreSet = 2, Position = 4, Fuel = 40, MaxFuel = 110, UsedFuel = 20, FuelEstimatedLaps = 6, DistanceTraveled = 900,
        };

        var remote = TelemetryManager.CreateTelementry(new TelemetryEventArgs { Telemetry = teammate }, false);

        Assert.Equal([70f, 71, 72, 73], remote.TyreTemps);
        Assert.Equal([300f, 301, 302, 303], remote.BrakeTemps);
        Assert.Equal([3, 3, 0, 0, 0, 0, 4, 4], remote.BrakeCompound);
        Assert.Equal([1f, 2, 3, 4, 10], remote.Damage);
        Assert.Equal([0.1f, 0, 0, 0], remote.PressureLoss);
        Assert.Equal((40f, 110f, 20f, 4, 1, 2), (remote.Fuel, remote.MaxFuel, remote.UsedFuel, remote.Position, remote.TyreCompound, remote.TyreSet));

        Assert.Equal(new BELDANOR.Core.Types.Telemetry(), TelemetryManager.CreateTelementry((TelemetryEventArgs)null!, false));
    }

    [Fact]
    public void TrackInformationFromSharedMemoryAndBroadcastNames()
    {
        // The shared-memory name is matched even in upper case, and an unmatched name gives the
        // default TrackInfo.
        Assert.Equal(new TrackInfo("Monza Circuit", 5793, PitLaneSide.Right), TrackInformation.GetTrackInfo("MONZA"));
        Assert.Equal(PitLaneSide.Left, TrackInformation.GetTrackInfo("laguna_seca").PitLanePosition);
        Assert.Equal(default, TrackInformation.GetTrackInfo("nowhere"));
        Assert.Equal("spa", TrackInformation.ConvertBroadcastName("Circuit de Spa-Francorchamps"));
        // An unmatched broadcast name gives an empty string.
        Assert.Equal("", TrackInformation.ConvertBroadcastName("Nowhere Raceway"));
    }

    [Fact]
    public void WeatherInfoEndTimeAndCountDownType()
    {
        // The end time wraps past midnight: 23:55 plus 10 minutes is 00:05.
        var lateRain = new WeatherInfo(new TimeSpan(23, 55, 0), WeatherCondition.LightRain, durationMinutes: 10);
        Assert.Equal(new TimeSpan(0, 5, 0), lateRain.EndTime);
        // The countdown type follows the duration: 10 minutes gives TenMin, 5 gives FiveMin, no
        // duration gives Immediate, and 7, which matches none of these, gives Unknown.
        Assert.Equal(WeatherCountDownType.TenMin, lateRain.Type);
        Assert.Equal(WeatherCountDownType.Immediate, new WeatherInfo(TimeSpan.Zero, WeatherCondition.Drizzle).Type);
        Assert.Equal(WeatherCountDownType.FiveMin, new WeatherInfo(TimeSpan.Zero, WeatherCondition.Drizzle, durationMinutes: 5).Type);
        Assert.Equal(WeatherCountDownType.Unknown, new WeatherInfo(TimeSpan.Zero, WeatherCondition.Drizzle, durationMinutes: 7).Type);
    }

    [Fact]
    public void TrackCutDataDriveThroughAndBoxBoxBox()
    {
        // Eight cuts bring a drive-through with the warning count at 0, and the float time gain is
        // kept as the text "0.5"; seven cuts bring no drive-through.
        var eighth = new TrackCutData(8, 0.5f);
        Assert.True(eighth.DT);
        Assert.Equal(0, eighth.WarningCount);
        Assert.Equal("0.5", eighth.TimeGain);
        Assert.False(new TrackCutData(7, "0.1").DT);
        // BoxBoxBox depends on the third argument: it is set for 1 and not for 2.
        Assert.True(new TrackCutData(3, "0.1", 1).BoxBoxBox);
        Assert.False(new TrackCutData(3, "0.1", 2).BoxBoxBox);
    }

    [Fact]
    public void SessionPhaseAndTypeFlags()
    {
        var formation = new SessionPhaseData(new RealtimeUpdate { Phase = SessionPhase.FORMATIONLAP });
        // A formation lap counts only as a formation lap, not as the session, its start or its
        // end.
        Assert.True(formation.IsFormationLap && formation.IsOnlyFormationLap);
        Assert.False(formation.IsSession || formation.IsStarting || formation.IsSessionOver);
        var post = new SessionPhaseData(new RealtimeUpdate { Phase = SessionPhase.POSTSESSION });
        Assert.True(post.IsSessionOver && post.IsPostSession);

        var race = new SessionTypeData(new RealtimeUpdate { SessionType = RaceSessionType.RACE });
        Assert.True(race.IsRace);
        Assert.False(race.IsQualy || race.IsPractice || race.IsDefault);
        Assert.True(new SessionTypeData(new RealtimeUpdate { SessionType = RaceSessionType.DEFAULT }).IsDefault);
    }

    [Fact]
    public void PitStopTimeOfATeammatesStrategy()
    {
        var car = new AccData(new Graphics { currentTyreSet = 2, mfdTyreSet = 2, mfdFuelToAdd = 45 }, default,
            new Physics { CarDamage = [10, 10, 0, 0, 20], suspensionDamage = [0, 0.1f, 0, 0] }, default, AC_STATUS.AC_LIVE);

        // Without a strategy, the pit time is 0.
        Assert.Equal(0, PitTimeCalculator.CalculatePitTime(car, null));

        var strategy = new Strategy { Fuel = 30, ChangeTyre = true, ChangeBodyWork = true };
        // The expected time has no term for the 30 litres, and it uses only the fifth damage
        // value, 20, for the bodywork; the comparison is to 3 decimals.
        Assert.Equal(PitTimeCalculator.TyreChangeSeconds + 20 * PitTimeCalculator.BodyworkRepairSecondsPerDamage,
            PitTimeCalculator.CalculatePitTime(car, strategy), 3);
        // Here the strategy's 120 litres count, not the 45 set on the car, and 0.1, the only
        // nonzero suspension value, is the suspension damage.
        Assert.Equal(120 / PitTimeCalculator.RefuelLitresPerSecond + 0.1f * PitTimeCalculator.SuspensionRepairSecondsPerDamage,
            PitTimeCalculator.CalculatePitTime(car, new Strategy { Fuel = 120, ChangeSuspension = true }), 3);
    }

    [Fact]
    public void DelayWaitsUntilItsTargetAndStartsAgain()
    {
        var delay = new BELDANOR.Helpers.Delay(3);

        // Delay(3) answers false on every third Wait and then starts counting again.
        Assert.Equal([true, true, false, true, true, false], Enumerable.Range(0, 6).Select(_ => delay.Wait()));
    }
}
