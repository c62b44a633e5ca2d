/*
 * Event data for FlagUpdate: the flag to show, the cars behind it, and a border thickness derived
 * from the flag. The parameterless constructor gives None, an empty list and thickness 0. The
 * other constructor keeps the given list and sets a thickness of 60 for Red and Yellow and 0 for
 * every other flag, Blue included.
 */
using System;
using System.Collections.Generic;

using BELDANOR.Core.Enums;
using BELDANOR.Core.Types;

namespace BELDANOR.Core.Services.Hud
{
    public class FlagUpdateEventArgs : EventArgs
    {
        public Flags Flag { get; }
        public List<FlaggedCar> Cars { get; }
        
        public double BorderThickness { get; }

        public FlagUpdateEventArgs()
        {
            this.Flag = Flags.None;
            this.Cars = new List<FlaggedCar>();
        }

        public FlagUpdateEventArgs(Flags flag, List<FlaggedCar> cars)
        {
            this.Flag = flag;
            this.Cars = cars;
            this.BorderThickness = this.GetBorderThickness(flag);
        }

        private double GetBorderThickness(Flags flag)
        {
            switch (flag)
            {
                case Flags.Green:
                    return 0.0;
                case Flags.Red:
                case Flags.Yellow:
                    return 60;
                case Flags.White:
                default:
                    return 0.0;
            }
        }
    }
}
