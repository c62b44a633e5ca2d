/*
 * Holds two integer gaps, to the car ahead and to the leader.
 */
namespace ACC_DRIVE.Types.LiveTiming;

public readonly record struct GapData(int GapAhead, int GapToLeader);
