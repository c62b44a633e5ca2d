/*
 * Turns one of two input shapes, an AccData snapshot or a TelemetryEventArgs, into a Telemetry by
 * reading tyre, brake, damage, fuel, position and distance values and passing them to the same
 * Telemetry constructor in the same argument order. Both overloads lay out brake pad compounds the
 * same way. If any read throws, they return a Telemetry marked IsPhysicsDefault instead of
 * rethrowing. No state is kept between calls.
 */
using System;
using BELDANOR.Core.Types;

using BELDANOR.Core.Services.Networking;

namespace BELDANOR.Core.Manager
{
    public static class TelemetryManager
    {
        public static Telemetry CreateTelementry(AccData e, bool isInPitlane)
        {
            try
            {
                // Validity comes from the snapshot's own IsPhysicsDefault flag. The event-args
                // overload always passes false instead.
                var isNotValid = e.IsPhysicsDefault;

                var tyreTemp = e.Physics.tyreTemp;
                var brakeTemp = e.Physics.BrakeTemp;
                int rainTyres = e.Graphics.rainTyres;
                // Only indices 0 and 1 (front) and 6 and 7 (rear) are filled, so indices 2 to 5
                // stay 0. For example, front 1 and rear 2 gives {1,1,0,0,0,0,2,2}.
                int[] padCompounds = new int[8];
                padCompounds[0] = e.Physics.frontBrakeCompound;
                padCompounds[1] = e.Physics.frontBrakeCompound;
                padCompounds[6] = e.Physics.rearBrakeCompound;
                padCompounds[7] = e.Physics.rearBrakeCompound;

                var padWear = e.Physics.padLife;
                var pressionIdeal = e.Physics.WheelsPressure;
                var tyreSet = e.Graphics.currentTyreSet;
                var damage = e.Physics.CarDamage;
                var suspensionDamage = e.Physics.suspensionDamage;
                // AccData supplies no pressure loss here, so eight zeros are passed.
                var pressionLoss = new float[8];

                var wheelSlip = e.Physics.WheelSlip;
                var position = e.Graphics.position;
                var fuelInTank = e.Physics.Fuel;
                var maxFuel = e.StaticInfo.MaxFuel;
                var fuelUsed = e.Graphics.usedFuel;
                var fuelEstimatedLaps = e.Graphics.fuelEstimatedLaps;
                var distanceTraveled = e.Graphics.distanceTraveled;

                // The constructor takes used fuel before fuel in tank, and the other overload uses
                // the same order.
                return new Telemetry(tyreTemp, brakeTemp, pressionIdeal, rainTyres, padCompounds, padWear, tyreSet, damage, suspensionDamage, isInPitlane, pressionLoss, wheelSlip, position, fuelUsed, fuelInTank, maxFuel, fuelEstimatedLaps, distanceTraveled, isNotValid);

            }
            catch (Exception)
            {
                
                // Any exception, such as a null Physics, Graphics or StaticInfo, yields an
                // otherwise default Telemetry flagged IsPhysicsDefault.
                return new Telemetry { IsPhysicsDefault = true };
            }
        }
        
        public static Telemetry CreateTelementry(TelemetryEventArgs e, bool isInPitlane)
        {
            try
            {
                // A null argument returns a plain default Telemetry without the IsPhysicsDefault
                // flag, unlike the catch path.
                if (e == null)
                    return new Telemetry();
                
                var isNotValid = false;
                var tyreTemp = e.Telemetry.TyreTemp;
                var brakeTemp = e.Telemetry.BrakeTemp;

                // ToArray turns each collection into an array for the constructor.
                var tyreTempArray = tyreTemp.ToArray();
                var brakeTempArray = brakeTemp.ToArray();

                // Maps the bool to 1 or 0, matching the int rainTyres read in the AccData
                // overload.
                int rainTyres = e.Telemetry.HasWetTyre ? 1 : 0;

                int[] padCompounds = new int[8];
                padCompounds[0] = e.Telemetry.FrontPad;
                padCompounds[1] = e.Telemetry.FrontPad;
                padCompounds[6] = e.Telemetry.RearPad;
                padCompounds[7] = e.Telemetry.RearPad;

                var padWear = e.Telemetry.PadWear.ToArray();
                var pressionIdeal = e.Telemetry.TyrePressure.ToArray();
                var tyreSet = e.Telemetry.CurrentTyreSet;
                var bodyworkDamage = e.Telemetry.BodyworkDamage.ToArray();
                var suspensionDamage = e.Telemetry.SuspensionDamage.ToArray();
                var pressionLoss = e.Telemetry.PressureLoss.ToArray();

                var wheelSlip = e.Telemetry.WheelSlip.ToArray();
                var position = e.Telemetry.Position;
                var fuel = e.Telemetry.Fuel;
                var maxFuel = e.Telemetry.MaxFuel;
                var usedFuel = e.Telemetry.UsedFuel;
                var fuelEstimatedLaps = e.Telemetry.FuelEstimatedLaps;
                var distanceTraveled = e.Telemetry.DistanceTraveled;

                return new Telemetry(tyreTempArray, brakeTempArray, pressionIdeal, rainTyres, padCompounds, padWear, tyreSet, bodyworkDamage, suspensionDamage, isInPitlane, pressionLoss, wheelSlip, position, usedFuel, fuel, maxFuel, fuelEstimatedLaps, distanceTraveled, isNotValid);

            }
            catch (Exception)
            {
                
                return new Telemetry { IsPhysicsDefault = true };
            }
        }
    }
}
