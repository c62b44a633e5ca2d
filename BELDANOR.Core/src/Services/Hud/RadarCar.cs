using System;
using System.Runtime.CompilerServices;
using ACCTV.Network;
using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Services.Hud
{
    /// <summary>
    /// Equality and hash code include every property, also the settable ones below, so updating
    /// position or timing changes both; avoid using instances as dictionary keys while updating
    /// them.
    /// </summary>
    public record RadarCar()
    {
        /// <summary>
        /// Identity and size fields are init-only and fixed after creation.
        /// </summary>
        public int CarId { get; init; }
        public int RaceNumber { get; init; }
        public CarClass Class { get; init; }
        public float Width { get; init; }
        public float Height { get; init; }

        /// <summary>
        ///  The current position in the race, One based integer
        /// </summary>
        public int RacePosition { get; set; }

        /// <summary>
        /// The current position of the car in the 3D world
        /// </summary>
        public NetVec3 Position { get; set; }

        /// <summary>
        /// The orientation of the car in degrees (-180 to 180), 0 is North, 90 is East, -180 is South, -90 is West
        /// </summary>
        public float Orientation { get; set; }

        /// <summary>
        /// Last update time
        /// </summary>
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// The distance in meters from my car
        /// </summary>
        public float Distance { get; set; }

        public bool IsValidLap { get; set; }


    }
}
