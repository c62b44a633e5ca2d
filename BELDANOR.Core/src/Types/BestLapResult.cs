/*
 * Pairs a success flag with an optional reference lap telemetry response.
 */
using ACC_DRIVE.Types.Responses;

namespace BELDANOR.Core.Types
{
    public class BestLapResult
    {
        public bool Success { get; set; }
        public TelemetryResponse? ReferenceLap { get; set; }
    }
}
