/*
 * Wraps one RealtimeUpdate and exposes its SessionType both as the enum value and as four flags,
 * one each for RACE, QUALIFY, PRACTICE and DEFAULT. The flags are evaluated once, at construction,
 * and default(SessionTypeData) bypasses the primary constructor, so every flag is false there.
 * String output, equality and hashing follow the same pattern as SessionPhaseData, over six
 * members.
 */
using ACCTV.Network;
using ACCTV.Network.Structs;
using System.Text;

namespace BELDANOR.Core.Types;

public readonly struct SessionTypeData(RealtimeUpdate e) : IEquatable<SessionTypeData>
{
	public RealtimeUpdate RealtimeUpdate { get; init; } = e;
	public RaceSessionType SessionType { get; init; } = e.SessionType;
	/// <summary>
	/// Any SessionType outside these four values leaves all four flags false.
	/// </summary>
	public bool IsRace { get; init; } = e.SessionType is RaceSessionType.RACE;
	public bool IsQualy { get; init; } = e.SessionType is RaceSessionType.QUALIFY;
	public bool IsPractice { get; init; } = e.SessionType is RaceSessionType.PRACTICE;
	public bool IsDefault { get; init; } = e.SessionType is RaceSessionType.DEFAULT;

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("SessionTypeData");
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
		stringBuilder.Append("RealtimeUpdate = ");
		stringBuilder.Append(RealtimeUpdate.ToString());
		stringBuilder.Append(", SessionType = ");
		stringBuilder.Append(SessionType.ToString());
		stringBuilder.Append(", IsRace = ");
		stringBuilder.Append(IsRace.ToString());
		stringBuilder.Append(", IsQualy = ");
		stringBuilder.Append(IsQualy.ToString());
		stringBuilder.Append(", IsPractice = ");
		stringBuilder.Append(IsPractice.ToString());
		stringBuilder.Append(", IsDefault = ");
		stringBuilder.Append(IsDefault.ToString());
		return true;
	}

	public static bool operator !=(SessionTypeData left, SessionTypeData right)
	{
		return !(left == right);
	}

	public static bool operator ==(SessionTypeData left, SessionTypeData right)
	{
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Same multiply-add fold with -1521134295 over six members. The flags follow from
		// SessionType unless an initializer overrides them, so they change the hash only for
		// instances built that way.
		return ((((EqualityComparer<RealtimeUpdate>.Default.GetHashCode(RealtimeUpdate) * -1521134295
			+ EqualityComparer<RaceSessionType>.Default.GetHashCode(SessionType)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsRace)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsQualy)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsPractice)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsDefault);
	}

	public override bool Equals(object? obj)
	{
		if (obj is SessionTypeData other)
		{
			return Equals(other);
		}

		return false;
	}

	public bool Equals(SessionTypeData other)
	{
		// Stops at the first mismatch; RealtimeUpdate is checked first.
		return EqualityComparer<RealtimeUpdate>.Default.Equals(RealtimeUpdate, other.RealtimeUpdate)
			   && EqualityComparer<RaceSessionType>.Default.Equals(SessionType, other.SessionType)
			   && EqualityComparer<bool>.Default.Equals(IsRace, other.IsRace)
			   && EqualityComparer<bool>.Default.Equals(IsQualy, other.IsQualy)
			   && EqualityComparer<bool>.Default.Equals(IsPractice, other.IsPractice)
			   && EqualityComparer<bool>.Default.Equals(IsDefault, other.IsDefault);
	}
}
