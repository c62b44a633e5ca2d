using BELDANOR.Core.Types;
using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Services.Hud;

/// <summary>
/// How long a pit stop takes: refuelling and the tyre change run side by side, repairs come on top
/// </summary>
public static class PitTimeCalculator
{
    public const float RefuelLitresPerSecond = 3f;
    public const float TyreChangeSeconds = 30f;
    /// <summary>
    /// Seconds of bodywork repair per unit of the car's bodywork damage (front, rear, left, right)
    /// </summary>
    public const float BodyworkRepairSecondsPerDamage = 0.282f;
    /// <summary>
    /// Seconds of suspension repair per unit of the wheels' suspension damage
    /// </summary>
    public const float SuspensionRepairSecondsPerDamage = 30f;

    /// <summary>
    /// The player's own stop, from the pit-stop settings of the game's MFD: the fuel to add, and new tyres when
    /// another tyre set is chosen
    /// </summary>
    public static float CalculatePitTime(AccData accData)
    {
        var graphics = accData.Graphics;
        // Tyres count only when the MFD tyre set differs from the one fitted. The player's stop
        // never adds repairs.
        return StopTime(graphics.mfdFuelToAdd, graphics.mfdTyreSet != graphics.currentTyreSet, 0);
    }

    /// <summary>
    /// A teammate's stop, from the strategy received over the relay; no strategy, no stop
    /// </summary>
    public static float CalculatePitTime(AccData accData, Strategy? strategy)
    {
        if (strategy is not { } plan)
            return 0;

        var physics = accData.Physics;
        var repairs = 0f;
        if (plan.ChangeBodyWork && physics.CarDamage is not null)
            repairs += physics.CarDamage.Take(4).Sum() * BodyworkRepairSecondsPerDamage;
        if (plan.ChangeSuspension && physics.suspensionDamage is not null)
            repairs += physics.suspensionDamage.Sum() * SuspensionRepairSecondsPerDamage;
        return StopTime(plan.Fuel, plan.ChangeTyre, repairs);
    }

    private static float StopTime(float fuelToAdd, bool changeTyres, float repairs)
    {
        // Negative fuel counts as none. 60 L take 60 / 3 = 20 s.
        var refuel = Math.Max(fuelToAdd, 0) / RefuelLitresPerSecond;
        var tyres = changeTyres ? TyreChangeSeconds : 0;
        // Refuelling and tyres overlap, so only the longer counts. 20 s of fuel with new tyres
        // gives 30 s, then repairs are added on top.
        return Math.Max(refuel, tyres) + repairs;
    }
}
