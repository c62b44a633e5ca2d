/*
 * Both handlers run under one lock, so the running and remote flags change together and a local
 * forward and a remote forward never overlap. The local game wins: any local read with the game on
 * clears remote mode, and remote telemetry is ignored while the last local read had the game on.
 * FromTelemetry maps a teammate's telemetry field by field into the shared-memory page types.
 */
using AssettoCorsaSharedMemory;
using BELDANOR.Core.Services.Networking;
using BELDANOR.Core.Types;
using Telemetry = BELDANOR.Core.Types.Net.Telemetry;

namespace BELDANOR.Core.Services;

/// <summary>
/// The car data the HUD shows, one car at a time: this machine's game while it runs; while it is off, a teammate's car
/// once its telemetry arrives, until the local game runs again
/// </summary>
public sealed class AccDataSourceService
{
    /// <summary>
    /// The local AccData, or a teammate's (IsRemote) built from the telemetry received through NetClient
    /// </summary>
    public event Action<AccData>? TelemetryAccData;

    private readonly object _sourceLock = new();
    /// <summary>
    /// False until the first 10 Hz local read, so remote telemetry is accepted before that read.
    /// </summary>
    private bool _localRunning;
    private bool _remote;

    public AccDataSourceService(AccService accService, NetClient netClient)
    {
        accService.AccData10Hz += OnLocal;
        netClient.TelemetryReceived += (_, e) => OnRemote(e.Telemetry);
    }

    private void OnLocal(AccData data)
    {
        lock (_sourceLock)
        {
            // Example: AC_OFF gives false; any other status counts as running.
            _localRunning = data.GameStatus != AC_STATUS.AC_OFF;
            if (_localRunning)
                _remote = false;
            // With the game off and remote data already seen, local reads are dropped so the HUD
            // stays on the teammate; before any remote data arrives, they still go out.
            if (!_remote)
                TelemetryAccData?.Invoke(data);
        }
    }

    private void OnRemote(Telemetry telemetry)
    {
        lock (_sourceLock)
        {
            if (_localRunning)
                return;
            _remote = true;
            TelemetryAccData?.Invoke(FromTelemetry(telemetry));
        }
    }

    private static AccData FromTelemetry(Telemetry t)
    {
        // ToArray gives the AccData its own arrays.
        var physics = new Physics
        {
            Gas = t.Throttle,
            Brake = t.Brake,
            Fuel = t.Fuel,
            Rpms = t.Rpm,
            SteerAngle = t.SteerAngle,
            SpeedKmh = t.Speed,
            WheelSlip = t.WheelSlip.ToArray(),
            WheelsPressure = t.TyrePressure.ToArray(),
            tyreTemp = t.TyreTemp.ToArray(),
            BrakeTemp = t.BrakeTemp.ToArray(),
            padLife = t.PadWear.ToArray(),
            CarDamage = t.BodyworkDamage.ToArray(),
            suspensionDamage = t.SuspensionDamage.ToArray(),
            Heading = t.Orientation.X,
            BrakeBias = t.BrakeBias,
            TcInAction = t.TcInAction,
            AbsInAction = t.AbsInAction,
            FinalFF = t.FinalFF,
            PitLimiterOn = t.PitLimiterOn,
            isEngineRunning = t.IsEngineRunning ? 1 : 0,
            frontBrakeCompound = t.FrontPad,
            rearBrakeCompound = t.RearPad,
        };
        // Only the player's car is filled: carIDs and carCoordinates hold one entry each, and
        // playerCarID is the teammate's id; booleans become 1 or 0.
        var graphics = new Graphics
        {
            Status = t.GameStatus,
            session = t.Session,
            iCurrentTime = t.LapTime,
            position = t.Position,
            sessionTimeLeft = t.SessionLeft,
            distanceTraveled = t.DistanceTraveled,
            normalizedCarPosition = t.Spline,
            carCoordinates = [new accVec3 { x = t.CarPosition.X, y = t.CarPosition.Y, z = t.CarPosition.Z }],
            carIDs = [t.Id],
            playerCarID = t.Id,
            isInPitLane = t.InPitLane ? 1 : 0,
            TC = t.Tc,
            TCCUT = t.Tc2,
            ABS = t.Abs,
            rainTyres = t.HasWetTyre ? 1 : 0,
            currentTyreSet = t.CurrentTyreSet,
            mfdTyreSet = t.MfdTyreSet,
            mfdFuelToAdd = t.MfdFuelToAdd,
            usedFuel = t.UsedFuel,
            fuelEstimatedLaps = t.FuelEstimatedLaps,
        };
        // The other static fields keep their defaults.
        var staticInfo = new StaticInfo { Track = t.Track, MaxFuel = t.MaxFuel };
        var custom = new Custom
        {
            CornerSpeed = t.CornerSpeed,
            Incidents = t.Incidents,
            TrackLimitWarnings = t.TrackLimitWarnings,
            TimeGained = t.TimeGained,
            Optimal = t.Optimal,
        };
        // IsRemote lets consumers tell a teammate's data from local reads.
        return new AccData(graphics, staticInfo, physics, custom, t.GameStatus, IsRemote: true);
    }
}
