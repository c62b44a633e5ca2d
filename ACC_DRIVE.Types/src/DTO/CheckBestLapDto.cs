/*
 * Carries one lap's total time and its three sector times together with the track, versions, car,
 * class, session and tyre it was driven with. A single constructor fills every property, and the
 * class satisfies ILapDto.
 */
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.DTO
{
    public sealed class CheckBestLapDto : ILapDto
    {
        /// <summary>
        /// Arguments map to properties by position, with accVersion filling ACCVersion. Nothing is
        /// validated, so null strings and negative times are stored unchanged.
        /// </summary>
        public CheckBestLapDto(int lapTime, int sector1, int sector2, int sector3, string trackName, string version, string accVersion, string carModel, string carClass, string sessionType, string tyreType)
        {
            LapTime = lapTime;
            Sector1 = sector1;
            Sector2 = sector2;
            Sector3 = sector3;
            TrackName = trackName;
            Version = version;
            ACCVersion = accVersion;
            CarModel = carModel;
            CarClass = carClass;
            SessionType = sessionType;
            TyreType = tyreType;
        }

        public int LapTime { get; set; }
        public int Sector1 { get; set; }
        public int Sector2 { get; set; }
        public int Sector3 { get; set; }

        public string TrackName { get; set; }
        public string Version { get; set; }
        public string ACCVersion { get; set; }
        public string CarModel { get; set; }
        public string CarClass { get; set; }
        public string SessionType { get; set; }
        public string TyreType { get; set; }
    }
}
