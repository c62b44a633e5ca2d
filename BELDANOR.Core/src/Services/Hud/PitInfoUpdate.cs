/*
 * A read-only snapshot of pit-lane state that PitInfoService builds for the HUD. Its default value
 * is what clears the display.
 */
using System;
using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Services.Hud
{
    public readonly record struct PitInfoUpdate
    {
        public bool IsInPitEntry { get; init; }

        public bool IsInPitLane { get; init; }

        public bool IsPitting { get; init; }

        public float MaxSpeed { get; init; }

        public bool EnablePitLimiter { get; init; }

        public float AngleToBox { get; init; }

        /// <summary>
        /// Straight-line distance from the car to the pit box position captured on the first frame.
        /// </summary>
        public float DistanceToBox { get; init; }

        public float DistanceToPitEntry { get; init; }

        /// <summary>
        /// The car's position in the box's own frame, from the box heading.
        /// </summary>
        public NetVec3 RelativeDistanceToBox { get; init; }
        
        public TimeSpan PitCountDown { get; init; }
        
        public AccKeyBind PitLimiterKey { get; init; }
    }
}
