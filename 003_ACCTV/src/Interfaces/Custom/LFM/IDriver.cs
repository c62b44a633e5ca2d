using ACCTV.Network;

namespace ACCTV.Interfaces.Custom.LFM;

/// <summary>
/// A driver as Low Fuel Motorsport (LFM) describes it
/// </summary>
public interface IDriver
{
    string Nationality { get; set; }
    Nationality AccNationality { get; }
    string Team { get; set; }
    int Rating { get; set; }
    string SafetyRating { get; set; }
}
