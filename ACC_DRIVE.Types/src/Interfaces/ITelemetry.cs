/*
 * Holds telemetry points in a list whose reference is init-only, though its contents stay mutable.
 */
using System.Collections.Generic;

namespace ACC_DRIVE.Types.Interfaces
{
    public interface ITelemetry
    {
        List<Types.TelemetryPoint> Telemetry { init; get; }
    }
}
