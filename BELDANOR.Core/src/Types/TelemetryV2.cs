/*
 * Telemetry batch with init-only members: lists of telemetry and suspension points, a counter, a
 * sector total, TC and ABS activity, and a tyre compound. Both parameterized constructors are
 * marked SetsRequiredMembers because they assign every required member. The parameterless one
 * leaves callers to set those members in an object initializer.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace BELDANOR.Core.Types;

public sealed class TelemetryV2
{

    /// <summary>
    /// With Required.Always, Newtonsoft.Json rejects input that omits "data" or sets it to null;
    /// the same applies to "suspensions".
    /// </summary>
    [JsonProperty("data", Required = Required.Always)]
    public List<TelemetryPoint> TelemetryPoints { get; init; } = [];
    
    [JsonProperty("suspensions", Required = Required.Always)]
    public List<SuspensionPoint> SuspensionPoints { get; init; } = [];
    
    public required int TelemetryCounter { get; init; }
    
    public required float TotalSectors { get; init; }
        
    public required int TcInAction { get; init; }
        
    public required int AbsInAction { get; init; }
        
    public required string TyreCompound { get; init; }

    [SetsRequiredMembers]
    public TelemetryV2(int tcInAction, int absInAction, List<TelemetryPoint> telemetryPoints, float totalSectors, int telemetryCounter, string tyreCompound)
    {
        TotalSectors = totalSectors;
        TcInAction = tcInAction;
        AbsInAction = absInAction;
        TelemetryPoints = telemetryPoints;
        TelemetryCounter = telemetryCounter;
        TyreCompound = tyreCompound;
    }

    [SetsRequiredMembers]
    public TelemetryV2(int tcInAction, int absInAction, List<TelemetryPoint> telemetryPoints, List<SuspensionPoint> suspensionPoints, float totalSectors, int telemetryCounter, string tyreCompound)
    {
        TotalSectors = totalSectors;
        TcInAction = tcInAction;
        AbsInAction = absInAction;
        TelemetryPoints = telemetryPoints;
        TelemetryCounter = telemetryCounter;
        TyreCompound = tyreCompound;
        SuspensionPoints = suspensionPoints;
    }

    public TelemetryV2()
    {
    }
}
