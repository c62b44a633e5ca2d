namespace ACCTV.Network.Custom
{
    /// <summary>
    /// The names shown for ACC's cameras
    /// </summary>
    public static class TranslateCameras
    {
        /// <summary>
        /// The key is the pair, compared ordinally and case-sensitively, so "Pitlane" or a camera
        /// from another set gets no entry here.
        /// </summary>
        private static readonly Dictionary<(string CameraSet, string Camera), string> Names = new()
        {
            { ("Drivable", "FarChase"), "Far Chase" },
            { ("Drivable", "DashPro"), "Dash Pro" },
            { ("Onboard", "Onboard0"), "Onboard" },
            { ("Onboard", "Onboard1"), "Rear Splitter" },
            { ("Onboard", "Onboard2"), "Front Splitter" },
            { ("Onboard", "Onboard3"), "Rear Wing" },
            { ("Helicam", "Helicam"), "Helicopter" },
            { ("pitlane", "pitlane"), "Pit Lane" },
        };

        /// <summary>
        /// The name shown for a camera of a camera set; the camera's own name when it has no other
        /// </summary>
        public static string GetCustomCameraName(string cameraSet, string camera)
        {
            // An unmapped pair returns the camera name unchanged.
            return Names.TryGetValue((cameraSet, camera), out var name) ? name : camera;
        }
    }
}
