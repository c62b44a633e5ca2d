/*
 * Pairs an integer time with whether it counts toward a best.
 */
namespace ACC_DRIVE.Types.LiveTiming;

public readonly record struct ValidForBest(int Time, bool IsValidForBest);
