/*
 * Immutable snapshot of car state, built in one constructor call: tyre, brake, damage and fuel
 * readings, plus the pit lane flag, race position and distance. Afterwards it changes only through
 * with expressions or initializers. Array members keep the references passed in, so the struct is
 * read-only at the top level only. Writing into TyreTemps or any other array is seen by every
 * copy. ToString, equality and hashing visit the same twenty-one members in declaration order.
 */
using System.Text;

namespace BELDANOR.Core.Types;

public readonly struct Telemetry : IEquatable<Telemetry>
{
	/// <summary>
	/// Takes eighteen values plus an optional flag. IsPhysicsDefault is the only default flag set
	/// from an argument, and it is false unless the caller passes true.
	/// </summary>
	public Telemetry(float[] tyreTemps, float[] brakeTemps, float[] tyrePressures, int tyreCompound, int[] brakeCompound, float[] brakesWear, int tyreSet, float[] damage, float[] suspensionDamage, bool isInPitlane, float[] pressureLoss, float[] wheelSlip, int position, float usedFuel, float fuel, float maxFuel, float fuelEstimatedLaps, float distanceTraveled, bool isPhysicsDefault = false)
	{
		// This constructor fixes the graphics and static-info flags at false; only an initializer
		// or a with expression can turn them on.
		IsGraphicsDefault = false;
		IsPhysicsDefault = isPhysicsDefault;
		IsStaticinfoDefault = false;
		TyreTemps = tyreTemps;
		BrakeTemps = brakeTemps;
		TyrePressures = tyrePressures;
		TyreCompound = tyreCompound;
		BrakeCompound = brakeCompound;
		BrakesWear = brakesWear;
		TyreSet = tyreSet;
		Damage = damage;
		SuspensionDamage = suspensionDamage;
		IsInPitlane = isInPitlane;
		PressureLoss = pressureLoss;
		WheelSlip = wheelSlip;
		Position = position;
		UsedFuel = usedFuel;
		Fuel = fuel;
		MaxFuel = maxFuel;
		FuelEstimatedLaps = fuelEstimatedLaps;
		DistanceTraveled = distanceTraveled;
	}

	/// <summary>
	/// default(Telemetry) bypasses the constructor, leaving all three default flags false and every
	/// array null.
	/// </summary>
	public bool IsGraphicsDefault { get; init; }
	public bool IsPhysicsDefault { get; init; }
	public bool IsStaticinfoDefault { get; init; }
	public bool IsInPitlane { get; init; }

	public float[] TyreTemps { get; init; }
	public float[] BrakeTemps { get; init; }
	public float[] TyrePressures { get; init; }

	public int TyreCompound { get; init; }
	public int[] BrakeCompound { get; init; }
	public float[] BrakesWear { get; init; }
	public int TyreSet { get; init; }
	public float[] Damage { get; init; }
	public float[] SuspensionDamage { get; init; }
	public float[] PressureLoss { get; init; }
	public float[] WheelSlip { get; init; }

	public int Position { get; init; }

	public float UsedFuel { get; init; }
	public float Fuel { get; init; }
	public float MaxFuel { get; init; }
	public float FuelEstimatedLaps { get; init; }

	public float DistanceTraveled { get; init; }

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("Telemetry");
		stringBuilder.Append(" { ");
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(" ");
		}
		stringBuilder.Append("}");
		return stringBuilder.ToString();
	}

	private bool PrintMembers(StringBuilder stringBuilder)
	{
		stringBuilder.Append("IsGraphicsDefault = ");
		stringBuilder.Append(IsGraphicsDefault.ToString());
		stringBuilder.Append(", IsPhysicsDefault = ");
		stringBuilder.Append(IsPhysicsDefault.ToString());
		stringBuilder.Append(", IsStaticinfoDefault = ");
		stringBuilder.Append(IsStaticinfoDefault.ToString());
		stringBuilder.Append(", IsInPitlane = ");
		stringBuilder.Append(IsInPitlane.ToString());
		stringBuilder.Append(", TyreTemps = ");
		// Append(object) calls the array's own ToString, which gives the type name, such as
		// System.Single[], rather than the readings. A null array appends nothing.
		stringBuilder.Append((object)TyreTemps);
		stringBuilder.Append(", BrakeTemps = ");
		stringBuilder.Append((object)BrakeTemps);
		stringBuilder.Append(", TyrePressures = ");
		stringBuilder.Append((object)TyrePressures);
		stringBuilder.Append(", TyreCompound = ");
		stringBuilder.Append(TyreCompound.ToString());
		stringBuilder.Append(", BrakeCompound = ");
		stringBuilder.Append((object)BrakeCompound);
		stringBuilder.Append(", BrakesWear = ");
		stringBuilder.Append((object)BrakesWear);
		stringBuilder.Append(", TyreSet = ");
		stringBuilder.Append(TyreSet.ToString());
		stringBuilder.Append(", Damage = ");
		stringBuilder.Append((object)Damage);
		stringBuilder.Append(", SuspensionDamage = ");
		stringBuilder.Append((object)SuspensionDamage);
		stringBuilder.Append(", PressureLoss = ");
		stringBuilder.Append((object)PressureLoss);
		stringBuilder.Append(", WheelSlip = ");
		stringBuilder.Append((object)WheelSlip);
		stringBuilder.Append(", Position = ");
		stringBuilder.Append(Position.ToString());
		stringBuilder.Append(", UsedFuel = ");
		stringBuilder.Append(UsedFuel.ToString());
		stringBuilder.Append(", Fuel = ");
		stringBuilder.Append(Fuel.ToString());
		stringBuilder.Append(", MaxFuel = ");
		stringBuilder.Append(MaxFuel.ToString());
		stringBuilder.Append(", FuelEstimatedLaps = ");
		stringBuilder.Append(FuelEstimatedLaps.ToString());
		stringBuilder.Append(", DistanceTraveled = ");
		stringBuilder.Append(DistanceTraveled.ToString());
		return true;
	}

	public static bool operator !=(Telemetry left, Telemetry right)
	{
		return !(left == right);
	}

	public static bool operator ==(Telemetry left, Telemetry right)
	{
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Array members hash by reference through EqualityComparer<T>.Default, and a null array
		// contributes 0, which keeps the hash consistent with Equals below. The running value is
		// multiplied by -1521134295 before each of the twenty-one terms is added.
		return (((((((((((((((((((EqualityComparer<bool>.Default.GetHashCode(IsGraphicsDefault) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsPhysicsDefault)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsStaticinfoDefault)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsInPitlane)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(TyreTemps)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(BrakeTemps)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(TyrePressures)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(TyreCompound)) * -1521134295 + EqualityComparer<int[]>.Default.GetHashCode(BrakeCompound)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(BrakesWear)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(TyreSet)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(Damage)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(SuspensionDamage)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(PressureLoss)) * -1521134295 + EqualityComparer<float[]>.Default.GetHashCode(WheelSlip)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(Position)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(UsedFuel)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(Fuel)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(MaxFuel)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(FuelEstimatedLaps)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(DistanceTraveled);
	}

	/// <summary>
	/// Returns false for null or for a boxed value of any other type.
	/// </summary>
	public override bool Equals(object? obj)
	{
		if (obj is Telemetry other)
		{
			return Equals(other);
		}

		return false;
	}

	public bool Equals(Telemetry other)
	{
		// Arrays compare by reference: two snapshots built from separate arrays with identical
		// readings are unequal, while two null arrays match. Float members use float.Equals, under
		// which NaN equals NaN, so a snapshot holding a NaN reading still equals itself.
		return EqualityComparer<bool>.Default.Equals(IsGraphicsDefault, other.IsGraphicsDefault)
			   && EqualityComparer<bool>.Default.Equals(IsPhysicsDefault, other.IsPhysicsDefault)
			   && EqualityComparer<bool>.Default.Equals(IsStaticinfoDefault, other.IsStaticinfoDefault)
			   && EqualityComparer<bool>.Default.Equals(IsInPitlane, other.IsInPitlane)
			   && EqualityComparer<float[]>.Default.Equals(TyreTemps, other.TyreTemps)
			   && EqualityComparer<float[]>.Default.Equals(BrakeTemps, other.BrakeTemps)
			   && EqualityComparer<float[]>.Default.Equals(TyrePressures, other.TyrePressures)
			   && EqualityComparer<int>.Default.Equals(TyreCompound, other.TyreCompound)
			   && EqualityComparer<int[]>.Default.Equals(BrakeCompound, other.BrakeCompound)
			   && EqualityComparer<float[]>.Default.Equals(BrakesWear, other.BrakesWear)
			   && EqualityComparer<int>.Default.Equals(TyreSet, other.TyreSet)
			   && EqualityComparer<float[]>.Default.Equals(Damage, other.Damage)
			   && EqualityComparer<float[]>.Default.Equals(SuspensionDamage, other.SuspensionDamage)
			   && EqualityComparer<float[]>.Default.Equals(PressureLoss, other.PressureLoss)
			   && EqualityComparer<float[]>.Default.Equals(WheelSlip, other.WheelSlip)
			   && EqualityComparer<int>.Default.Equals(Position, other.Position)
			   && EqualityComparer<float>.Default.Equals(UsedFuel, other.UsedFuel)
			   && EqualityComparer<float>.Default.Equals(Fuel, other.Fuel)
			   && EqualityComparer<float>.Default.Equals(MaxFuel, other.MaxFuel)
			   && EqualityComparer<float>.Default.Equals(FuelEstimatedLaps, other.FuelEstimatedLaps)
			   && EqualityComparer<float>.Default.Equals(DistanceTraveled, other.DistanceTraveled);
	}
}
