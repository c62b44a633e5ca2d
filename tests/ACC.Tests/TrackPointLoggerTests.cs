/*
 * Checks TrackPointLogger against the point files that GameRig's TrackPoints writes for a randomly
 * named track. CheckTrackPosition2 gives default while no track is loaded, then a side sign, a
 * distance and the distances to both edges. It gives default again once the game reports a track
 * without files.
 */
using System.Collections.Concurrent;
using AssettoCorsaSharedMemory;
using BELDANOR.Core.Services;
using BELDANOR.Core.Types.Net;
using Xunit;
using static ACC.Tests.GameRig;

namespace ACC.Tests;

public class TrackPointLoggerTests
{
    [Fact]
    public void SideAndDistancesToTheTrackEdges()
    {
        var track = "testtrack-" + Path.GetRandomFileName();
        using var points = TrackPoints(track);
        var acc = new AssettoCorsa();
        using var accService = new AccService(acc);
        using var logger = new TrackPointLogger(accService);
        var positions = new ConcurrentQueue<TrackPositionEventArgs>();
        logger.PositionUpdated += (_, e) => positions.Enqueue(e);

        Assert.Equal(default, logger.CheckTrackPosition2(new NetVec3(2, 0, 50)));
        acc.Write(new StaticInfo { Track = track });
        acc.Write(LiveGraphics(At(2, 0, 50)));
        Eventually.True(() => logger.TrackLoaded == track, "the track points");

        Assert.Equal(new TrackPosition(1, 2, 5, 5), logger.CheckTrackPosition2(new NetVec3(2, 0, 50)));
        // Moving the point from x 2 to x -8 flips the sign from 1 to -1, and the distance becomes
        // 8; both edge distances stay 5.
        Assert.Equal(new TrackPosition(-1, 8, 5, 5), logger.CheckTrackPosition2(new NetVec3(-8, 0, 50)));
        Eventually.True(() => positions.Any(p => p is { PositionSign: 1, Distance: 2, DistanceL: 5, DistanceR: 5 }), "the player's position");

        acc.Write(new StaticInfo { Track = "nowhere" });
        Eventually.True(() => logger.CheckTrackPosition2(new NetVec3(2, 0, 50)) == default, "no points for a track without files");
    }
}
