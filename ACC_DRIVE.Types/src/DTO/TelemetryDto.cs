/*
 * Holds an optional lap identifier that is null until a caller assigns one.
 */
using System;

namespace ACC_DRIVE.Types.DTO
{
    public sealed class TelemetryDto
    {
        public Guid? LapId { get; set; } = null;
    }
}
