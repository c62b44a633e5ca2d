/*
 * Checks the ACC_DRIVE types: lap endpoint routes are the enum name in lower case, and a shared
 * lap turns milliseconds into TimeSpans and the driver name into a short form. It also checks that
 * live-timing Coordinates deserialize from JSON.
 */
using ACC_DRIVE.Types.Converter;
using ACC_DRIVE.Types.Endpoints;
using ACC_DRIVE.Types.LiveTiming;
using ACC_DRIVE.Types.Responses;
using System.Text.Json;
using Xunit;

namespace ACC.Tests;

public class ACCDRIVETypesTests
{
    [Fact]
    public void LapEndpointRouteIsTheLowerCaseName()
    {
        Assert.Equal("getbestlap", EnumConverter.ConvertToString(LapEndPoints.GetBestLap));
        Assert.Equal("getunsharedbestlap", EnumConverter.ConvertToString(LapEndPoints.GetUnSharedBestLap));
    }

    [Fact]
    public void SharedLapShowsShortNameAndTimes()
    {
        var lap = new SharedLapResponse("Jane van Doe", 93456, 30100, 31200, 32156);

        Assert.Equal("J. Doe", lap.ShortName);
        Assert.Equal(TimeSpan.FromMilliseconds(93456), lap.LapTimeSpan);
        Assert.Equal(TimeSpan.FromMilliseconds(30100), lap.Sector1Span);
        Assert.Equal(TimeSpan.FromMilliseconds(31200), lap.Sector2Span);
        Assert.Equal(TimeSpan.FromMilliseconds(32156), lap.Sector3Span);
        // A one-word name is kept whole, while the three-part name above became initial plus last
        // word.
        Assert.Equal("Jane", new SharedLapResponse("Jane", 1, 1, 1, 1).ShortName);
    }

    [Fact]
    public void LiveTimingCoordinatesKeepTheCarsPosition()
    {
        var position = JsonSerializer.Deserialize<Coordinates>("{\"CarIndex\":3,\"X\":0.25,\"Y\":-0.5}");

        // 0.25 and -0.5 are exact in float, so plain equality holds without a tolerance.
        Assert.Equal(((ushort)3, 0.25f, -0.5f), (position.CarIndex, position.X, position.Y));
    }
}
