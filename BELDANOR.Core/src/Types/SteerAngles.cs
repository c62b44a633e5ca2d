/*
 * An immutable value that holds a velocity text, a steering angle, a description and a source
 * location. Equality and hashing use all four members, and it prints in a record-like form.
 */
using System.Text;

namespace BELDANOR.Core.Types;

internal readonly struct SteerAngles : IEquatable<SteerAngles>
{
    public required string Velocity { get; init; }
    public required int SteeringAngle { get; init; }
    public required string Description { get; init; }
    public required string LocationFrom { get; init; }
    

    #region Overrides of Object

    /// <summary>
    /// Produces text like "SteerAngles { Velocity = …, SteeringAngle = 12, Description = …,
    /// LocationFrom = … }". PrintMembers always returns true, so a space always comes before the
    /// closing brace.
    /// </summary>
    public override string ToString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("SteerAngles");
        stringBuilder.Append(" { ");
        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append($"{nameof(Velocity)} = ");
        builder.Append(Velocity);
        builder.Append($", {nameof(SteeringAngle)} = ");
        builder.Append(SteeringAngle.ToString());
        builder.Append($", {nameof(Description)} = ");
        builder.Append(Description);
        builder.Append($", {nameof(LocationFrom)} = ");
        builder.Append(LocationFrom);
        return true;
    }


    #endregion
    #region Equality members

    public override int GetHashCode()
    {
        // Each member's hash is folded in order: the running value is multiplied by -1521134295
        // and the next hash is added. Swapping two string values therefore usually changes the
        // result.
        return ((EqualityComparer<string>.Default.GetHashCode(Velocity) * -1521134295 +
                 EqualityComparer<int>.Default.GetHashCode(SteeringAngle)) * -1521134295 +
                EqualityComparer<string>.Default.GetHashCode(Description)) * -1521134295 +
               EqualityComparer<string>.Default.GetHashCode(LocationFrom);
    }

    public override bool Equals(object? obj)
    {
        // Null or a boxed value of another type gives false.
        return obj is SteerAngles angles && Equals(angles);
    }

    public bool Equals(SteerAngles other)
    {
        // The default string comparer compares ordinally and is case-sensitive, and two null
        // strings count as equal.
        return EqualityComparer<string>.Default.Equals(Velocity, other.Velocity) &&
               EqualityComparer<int>.Default.Equals(SteeringAngle, other.SteeringAngle) &&
               EqualityComparer<string>.Default.Equals(Description, other.Description) &&
               EqualityComparer<string>.Default.Equals(LocationFrom, other.LocationFrom);
    }

    #endregion
}
