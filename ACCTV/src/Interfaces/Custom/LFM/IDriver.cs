namespace ACCTV.Interfaces.Custom.LFM;

/// <summary>
/// A driver as Low Fuel Motorsport (LFM) describes it
/// </summary>
public interface IDriver
{
}
