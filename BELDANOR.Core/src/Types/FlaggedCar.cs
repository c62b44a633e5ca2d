/*
 * Mutable-free snapshot of one car's orientation, position, distances, number and race position,
 * stamped with its update time.
 */
namespace BELDANOR.Core.Types;

public class FlaggedCar {
    public int CarId { get; init; }
    public float Orientation { get; init; }
    public float Position { get; init; }
    public DateTime LastUpdate { get; init; }
    public float Distance { get; init; }
    public float DistanceL { get; init; }
    public float DistanceR { get; init; }
    public int CarNumber { get; init; }
    public int RacePosition { get; init; }
}
