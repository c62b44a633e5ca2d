namespace ACCTV.Interfaces.Car;

/// <summary>
/// A driver of a car, as the app shows it
/// </summary>
public interface IDriverViewModel
{
    ICollection<IStint> Stints { get; }
    /// <summary>
    /// Nullable, so callers must handle a driver without a last stint.
    /// </summary>
    IStint? LastStint { get; }
    bool Driving { get; }
}
