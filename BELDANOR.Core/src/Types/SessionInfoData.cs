/*
 * Holds session timing and type, deriving the enum type from its numeric id.
 */
using BELDANOR.Core.Enums;

namespace BELDANOR.Core.Types;

public readonly record struct SessionInfoData {
    public int TimeMultiplier { get; init; }
    /// <summary>
    /// Kept as a raw number alongside the time multiplier; no scaling is applied here.
    /// </summary>
    public long SessionDuration { get; init; }
    public int SessionTypeId { get; init; }
    public SessionType SessionType { get; init; }

    public SessionInfoData(int timeMultiplier, long sessionDuration, int sessionTypeId) {
        TimeMultiplier = timeMultiplier;
        SessionDuration = sessionDuration;
        SessionTypeId = sessionTypeId;
        // The cast does not validate, so an id with no matching SessionType member still yields an
        // enum holding that number.
        SessionType = (SessionType)sessionTypeId;
    }
}
