namespace ACCTV.Interfaces.Car;

/// <summary>
/// A stint of a car or a driver
/// </summary>
public interface IStint
{
    delegate void StintFinishedEventHandler();

    DateTime Start { get; }
    /// <summary>
    /// Stop may be null, and Start, unlike Stop, cannot be set through this interface.
    /// </summary>
    DateTime? Stop { get; set; }
    int StopLap { get; set; }
    void PitExit(DateTime? exitTime, int exitLap);
}
