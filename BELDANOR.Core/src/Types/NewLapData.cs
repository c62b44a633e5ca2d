/*
 * Bundles a best-lap check request with the lap it concerns.
 */
using ACC_DRIVE.Types.DTO;

namespace BELDANOR.Core.Types;

public record NewLapData(CheckBestLapDto CheckBestLapDto, LapDto LapDto)
{
    /// <summary>
    /// Explicit init-only properties stand in for the positional ones.
    /// </summary>
    public CheckBestLapDto CheckBestLapDto { get; init; } = CheckBestLapDto;
    public LapDto LapDto { get; init; } = LapDto;
}
