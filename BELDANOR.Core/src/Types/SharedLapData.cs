/*
 * Pairs shared lap responses with a selected index; record equality compares the list by
 * reference.
 */
using ACC_DRIVE.Types.Responses;
using System.Collections.Generic;

namespace BELDANOR.Core.Types;

public record SharedLapData(int SelectedLapIndex, List<SharedLapResponse> SharedLaps)
{
	public int SelectedLapIndex { get; init; } = SelectedLapIndex;
	public List<SharedLapResponse> SharedLaps { get; init; } = SharedLaps;
}
