/*
 * Watches realtime broadcast updates and raises an event only when the session phase or session
 * type differs from the last value seen. Two handlers subscribe to the same update event, and each
 * keeps its own last value in a field, logs the change and passes a data object built from the
 * update to subscribers. The game-off event resets both fields, so the first update after a
 * restart is reported as a change. Dispose detaches every handler this class added.
 */
using System;
using BELDANOR.Core.Helpers;
using BELDANOR.Core.Types;
using ACCTV.Network;
using ACCTV.Network.Structs;
using Serilog;

namespace BELDANOR.Core.Services;

/// <summary>
/// Session observer
/// </summary>
public sealed class BroadcastSessionService : IDisposable
{
    /// <summary>
    /// Use to detect change on car race session phase, ex: in_grid, in_session, in_pit, etc
    /// </summary>
    public event Action<SessionPhaseData>? SessionPhaseChanged;
    /// <summary>
    /// Use to detect change on race session type
    /// </summary>
    public event Action<SessionTypeData>? RaceTypeChanged;


    /// <summary>
    /// Starting at NONE means the first update with any other phase raises SessionPhaseChanged.
    /// </summary>
    private SessionPhase _phase = SessionPhase.NONE;
    private readonly BroadcastApiService _broadcast;
    private readonly AssettoCorsaSharedMemory.AssettoCorsa _acc;
    /// <summary>
    /// Starting at DEFAULT works the same way for RaceTypeChanged; any other first type is
    /// reported.
    /// </summary>
    private RaceSessionType _raceType = RaceSessionType.DEFAULT;


    public BroadcastSessionService(
        BroadcastApiService broadcast,
        AssettoCorsaSharedMemory.AssettoCorsa acc)
    {
        _broadcast = broadcast;
        _acc = acc;

        // Both handlers share one event and run in subscription order, so for a single update the
        // phase event fires before the type event.
        _broadcast.OnRealTimeUpdate += Broadcast_OnRealTimeUpdate;
        _broadcast.OnRealTimeUpdate += Broadcast_OnSessionTypeChanged;
        acc.GameOff += Acc_GameOff;
    }

    /// <summary>
    /// Get the race session type
    /// </summary>
    public RaceSessionType GetRaceType()
    {
        return _raceType;
    }

    private void Acc_GameOff(AssettoCorsaSharedMemory.AC_STATUS _)
    {
        // Resetting here lets the next game reuse the same service without missing its first phase
        // or type.
        _phase = SessionPhase.NONE;
        _raceType = RaceSessionType.DEFAULT;
    }

    /// <summary>
    /// Raises RaceTypeChanged when the race session type changes.
    /// </summary>
    private void Broadcast_OnSessionTypeChanged(RealtimeUpdate data)
    {
        var newRaceType = data.SessionType;
        if (newRaceType != _raceType)
        {
            _raceType = newRaceType;

            Log.Information("========================================");
            Log.Information($"[BroadcastSessionService] Race session type changed: {newRaceType}");
            Log.Information("========================================");

            RaceTypeChanged?.Invoke(new SessionTypeData(data));
        }
    }

    private void Broadcast_OnRealTimeUpdate(RealtimeUpdate data)
    {
        var newPhase = data.Phase;
        if (newPhase == _phase)
            return;
        _phase = newPhase;

        Log.Information("==============================");
        Log.Information($"[WatchSessionPhase] Session Phase changed: {newPhase}");
        Log.Information("==============================");

        SessionPhaseChanged?.Invoke(new SessionPhaseData(data));
    }

    public void Dispose()
    {
        RemoveHandler.RemoveHandlers(ref SessionPhaseChanged);
        RemoveHandler.RemoveHandlers(ref RaceTypeChanged);
        // Unsubscribing from the shared sources lets them release this instance and stops events
        // after disposal.
        _broadcast.OnRealTimeUpdate -= Broadcast_OnRealTimeUpdate;
        _broadcast.OnRealTimeUpdate -= Broadcast_OnSessionTypeChanged;
        _acc.GameOff -= Acc_GameOff;
    }
}
