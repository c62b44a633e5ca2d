/*
 * Wraps one RealtimeUpdate and turns its Phase into boolean flags, so callers can test groups of
 * session phases without repeating the pattern matches. Every flag is computed once, when the
 * primary constructor runs, from the same e.Phase. The init accessors let an object initializer or
 * a with expression replace a flag afterwards, and the flag then no longer has to agree with
 * SessionPhase. default(SessionPhaseData) skips the initializers, so every flag is false there.
 * ToString, equality and hashing walk the same nine members in declaration order.
 */
using ACCTV.Network;
using ACCTV.Network.Structs;
using System.Text;

namespace BELDANOR.Core.Types;

public readonly struct SessionPhaseData(RealtimeUpdate e) : IEquatable<SessionPhaseData>
{
	public RealtimeUpdate RealtimeUpdate { get; init; } = e;
	public SessionPhase SessionPhase { get; init; } = e.Phase;
	/// <summary>
	/// Three phases count as a formation lap here, PRESESSION among them, while IsOnlyFormationLap
	/// below is true for FORMATIONLAP alone. PREFORMATIONLAP sets this flag, IsPreFormationLap and
	/// IsStarting at once.
	/// </summary>
	public bool IsFormationLap { get; init; } = e.Phase is SessionPhase.PREFORMATIONLAP or SessionPhase.FORMATIONLAP or SessionPhase.PRESESSION;
	public bool IsPreFormationLap { get; init; } = e.Phase is SessionPhase.PREFORMATIONLAP;
	/// <summary>
	/// SESSIONOVER and POSTSESSION both count as over; IsPostSession narrows this to the second.
	/// </summary>
	public bool IsSessionOver { get; init; } = e.Phase is SessionPhase.SESSIONOVER or SessionPhase.POSTSESSION;
	public bool IsPostSession { get; init; } = e.Phase is SessionPhase.POSTSESSION;
	public bool IsSession { get; init; } = e.Phase is SessionPhase.SESSION;
	public bool IsOnlyFormationLap { get; init; } = e.Phase is SessionPhase.FORMATIONLAP;
	public bool IsStarting { get; init; } = e.Phase is SessionPhase.STARTING or SessionPhase.PREFORMATIONLAP;

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("SessionPhaseData");
		stringBuilder.Append(" { ");
		// PrintMembers always returns true, so the output reads "SessionPhaseData { RealtimeUpdate
		// = ..., IsStarting = False }", with a space before the closing brace.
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
		stringBuilder.Append(", SessionPhase = ");
		stringBuilder.Append(SessionPhase.ToString());
		stringBuilder.Append(", IsFormationLap = ");
		stringBuilder.Append(IsFormationLap.ToString());
		stringBuilder.Append(", IsPreFormationLap = ");
		stringBuilder.Append(IsPreFormationLap.ToString());
		stringBuilder.Append(", IsSessionOver = ");
		stringBuilder.Append(IsSessionOver.ToString());
		stringBuilder.Append(", IsPostSession = ");
		stringBuilder.Append(IsPostSession.ToString());
		stringBuilder.Append(", IsSession = ");
		stringBuilder.Append(IsSession.ToString());
		stringBuilder.Append(", IsOnlyFormationLap = ");
		stringBuilder.Append(IsOnlyFormationLap.ToString());
		stringBuilder.Append(", IsStarting = ");
		stringBuilder.Append(IsStarting.ToString());
		return true;
	}

	public static bool operator !=(SessionPhaseData left, SessionPhaseData right)
	{
		return !(left == right);
	}

	public static bool operator ==(SessionPhaseData left, SessionPhaseData right)
	{
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		// Folds the nine member hashes left to right: the running value is multiplied by
		// -1521134295 before the next hash is added. In an unchecked context the products wrap
		// around instead of throwing. Bools hash to 1 or 0, and each enters at a different power
		// of the multiplier.
		return (((((((EqualityComparer<RealtimeUpdate>.Default.GetHashCode(RealtimeUpdate) * -1521134295
			+ EqualityComparer<SessionPhase>.Default.GetHashCode(SessionPhase)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsFormationLap)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsPreFormationLap)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsSessionOver)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsPostSession)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsSession)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsOnlyFormationLap)) * -1521134295
			+ EqualityComparer<bool>.Default.GetHashCode(IsStarting);
	}

	/// <summary>
	/// Returns false for null and for any boxed value that is not a SessionPhaseData.
	/// </summary>
	public override bool Equals(object? obj)
	{
		if (obj is SessionPhaseData other)
		{
			return Equals(other);
		}

		return false;
	}

	public bool Equals(SessionPhaseData other)
	{
		// The stored flags are compared as well as the update. A copy whose flag was changed
		// through an initializer is unequal to the original, even when RealtimeUpdate and
		// SessionPhase match.
		return EqualityComparer<RealtimeUpdate>.Default.Equals(RealtimeUpdate, other.RealtimeUpdate)
			   && EqualityComparer<SessionPhase>.Default.Equals(SessionPhase, other.SessionPhase)
			   && EqualityComparer<bool>.Default.Equals(IsFormationLap, other.IsFormationLap)
			   && EqualityComparer<bool>.Default.Equals(IsPreFormationLap, other.IsPreFormationLap)
			   && EqualityComparer<bool>.Default.Equals(IsSessionOver, other.IsSessionOver)
			   && EqualityComparer<bool>.Default.Equals(IsPostSession, other.IsPostSession)
			   && EqualityComparer<bool>.Default.Equals(IsSession, other.IsSession)
			   && EqualityComparer<bool>.Default.Equals(IsOnlyFormationLap, other.IsOnlyFormationLap)
			   && EqualityComparer<bool>.Default.Equals(IsStarting, other.IsStarting);
	}
}
