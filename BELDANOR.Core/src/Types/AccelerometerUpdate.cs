/*
 * An immutable record of lateral, longitudinal and total g values, each paired with a normalized
 * counterpart; it only carries data.
 */
namespace BELDANOR.Core.Types
{
    public record AccelerometerUpdate
    {
        public float LateralG { get; init; }
        public float LongitudinalG { get; init; }
        public float TotalG { get; init; }
        public float LateralGNormalized { get; init; }
        public float LongitudinalGNormalized { get; init; }
        public float TotalGNormalized { get; init; }
    }
}
