namespace ACCTV.Interfaces.Car;

/// <summary>
/// A stint of a car or a driver
/// </summary>
public interface IStint
{
    delegate void StintFinishedEventHandler();

    event StintFinishedEventHandler? StintFinished;

    DateTime Start { get; }
    int StartLap { get; }
    DateTime? Stop { get; set; }
    int StopLap { get; set; }
    TimeSpan? Duration { get; }
    void PitExit(DateTime? exitTime, int exitLap);
}
