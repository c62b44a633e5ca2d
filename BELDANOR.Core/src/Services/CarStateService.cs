using System;
using BELDANOR.Core.Types;

namespace BELDANOR.Core.Services;

public sealed class CarStateService
{
    /// <summary>
    /// when engine status changed we use this
    /// </summary>
    public event Action<bool>? EngineRunning;
    /// <summary>
    /// when pit limiter status changed we use this
    /// </summary>
    public event Action<bool>? PitLimiter;
    
    private readonly AccDataSourceService _dataSource;
    private bool _isEngineRunning = false;
    private bool _isPitLimiterOn = false;

    public CarStateService(AccDataSourceService dataSource)
    {
        _dataSource = dataSource;
        // Engine handler is added first, so each frame raises EngineRunning before PitLimiter.
        _dataSource.TelemetryAccData += OnEngineData;
        _dataSource.TelemetryAccData += OnPitLimiterData;
    }

    /// <summary>
    /// Reports the pit limiter as off while FinalFF is zero,
    /// otherwise reports changes of the pit limiter flag on ACC
    /// </summary>
    private void OnPitLimiterData(AccData data)
    {
        // While FinalFF is zero this fires on every frame, not only on change; caching false keeps
        // a later frame with the limiter off silent.
        if (data.Physics.FinalFF == 0)
        {
            PitLimiter?.Invoke(false);
            _isPitLimiterOn = false;
            return;
        }
        var pitlimiterOn = data.Physics.PitLimiterOn == 1;
        if (pitlimiterOn == _isPitLimiterOn)
            return;
        _isPitLimiterOn = pitlimiterOn;
        PitLimiter?.Invoke(pitlimiterOn);
    }

    /// <summary>
    /// Reports the engine as running while FinalFF is zero,
    /// otherwise reports changes of the isEngineRunning variable on ACC
    /// </summary>
    private void OnEngineData(AccData data)
    {
        // While FinalFF is zero this fires on every frame; caching true means a later running
        // engine stays silent and only a stop is reported.
        if (data.Physics.FinalFF == 0)
        {
            EngineRunning?.Invoke(true);
            _isEngineRunning = true;
            return;
        }
        var isEngineRunning = data.Physics.isEngineRunning == 1;
        if (isEngineRunning == _isEngineRunning)
            return;
        _isEngineRunning = isEngineRunning;
        EngineRunning?.Invoke(isEngineRunning);
    }
}
