/*
 * Immutable record of the fields that identify which lap to fetch.
 */
namespace BELDANOR.Core.Types;

public record GetLapDto(
    string TrackName,
    string Version,
    string ACCVersion,
    string CarModel,
    string CarClass,
    string SessionType,
    string TyreType
);
