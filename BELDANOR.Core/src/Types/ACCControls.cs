/*
 * Mutable data classes that describe a controls configuration as a tree. The root holds device,
 * gamepad and keyboard settings, each device holds button and axis lists, and each gamepad or
 * keyboard button entry holds a key with modifier flags. None of the classes has behavior or
 * validation, so a freshly constructed instance has null strings, arrays and children and zero
 * numbers until something fills them. Several pairs of classes have identical members but remain
 * separate types, so a value of one cannot be assigned to the other.
 */
namespace BELDANOR.Core.Types
{
    /// <summary>
    /// Root of the tree; its children are reached through commandDevices, gamepadSettings and
    /// keyboardSettings, and any of them may be null.
    /// </summary>
    public class ACCControls
    {
        public int version { get; set; }
        public bool enableManufacturerExtras { get; set; }
        public string configurationName { get; set; }
        public int carControllerMode { get; set; }
        public int gearShiftDebouncingMs { get; set; }
        /// <summary>
        /// One entry per input device; the array may be null or empty, and nothing here ties its
        /// length or order to any other field.
        /// </summary>
        public Commanddevice[] commandDevices { get; set; }
        public Gamepadsettings gamepadSettings { get; set; }
        public Keyboardsettings keyboardSettings { get; set; }
        public string comment { get; set; }
        public int forceFeedbackIntervalSteps { get; set; }
    }

    public class Gamepadsettings
    {
        public bool useSteerWithRight { get; set; }
        public float rumbleIntensity { get; set; }
        public float steerSpeed { get; set; }
        public float steerGamma { get; set; }
        public float steerFilter { get; set; }
        public float deadZone { get; set; }
        public float speedSensitivity { get; set; }
        public bool useAutoSteer { get; set; }
        public bool useOldVibration { get; set; }
        /// <summary>
        /// Typed only as object, so the entries have no known shape here and any reader must cast
        /// or inspect them.
        /// </summary>
        public object[] uICommandButtonList { get; set; }
        public Racecommandbuttonlist[] raceCommandButtonList { get; set; }
    }

    /// <summary>
    /// Same members as Racecommandbuttonlist1 but a distinct type; gamepad settings use this one
    /// with Key2, while keyboard settings use the other with Key1.
    /// </summary>
    public class Racecommandbuttonlist
    {
        public string actionType { get; set; }
        public Key2 key { get; set; }
    }

    public class Key2
    {
        /// <summary>
        /// The key name is paired with four independent modifier flags, and any number of them can
        /// be true at once.
        /// </summary>
        public string key { get; set; }
        public bool bShift { get; set; }
        public bool bCtrl { get; set; }
        public bool bAlt { get; set; }
        public bool bCmd { get; set; }
    }

    public class Keyboardsettings
    {
        public bool mouseSteering { get; set; }
        public bool mouseAcceleratorBrake { get; set; }
        public float steerSpeed { get; set; }
        public float steerOppositeDirectionFactor { get; set; }
        public float steerGain { get; set; }
        public float steerResetFactor { get; set; }
        public int lookAhead { get; set; }
        public float mouseSpeed { get; set; }
        public object[] uICommandButtonList { get; set; }
        public Racecommandbuttonlist1[] raceCommandButtonList { get; set; }
    }

    public class Racecommandbuttonlist1
    {
        public string actionType { get; set; }
        public Key1 key { get; set; }
    }

    public class Key1
    {
        public string key { get; set; }
        public bool bShift { get; set; }
        public bool bCtrl { get; set; }
        public bool bAlt { get; set; }
        public bool bCmd { get; set; }
    }

    /// <summary>
    /// Per-device settings; isGamePad, isPedals and combinedPedals are stored as int rather than
    /// bool, so any integer, not just zero or one, can appear.
    /// </summary>
    public class Commanddevice
    {
        public int version { get; set; }
        public string productName { get; set; }
        public string productId { get; set; }
        public string instanceGuid { get; set; }
        public string steeringWheelModel { get; set; }
        public int isGamePad { get; set; }
        public int isPedals { get; set; }
        public string iconTemplate { get; set; }
        public Uicommandbuttonlist[] uICommandButtonList { get; set; }
        public Racecommandbuttonlist2[] raceCommandButtonList { get; set; }
        /// <summary>
        /// Axis bindings, each with an index, a code and a min and max range; nothing here enforces
        /// that minRange stays at or below maxRange.
        /// </summary>
        public Racecommandaxislist[] raceCommandAxisList { get; set; }
        public float forceFeedbackGain { get; set; }
        public float steerScale { get; set; }
        public int steerLock { get; set; }
        public float dynamicDamping { get; set; }
        public float steerLinearity { get; set; }
        public float roadEffects { get; set; }
        public float minDamper { get; set; }
        public float damperGain { get; set; }
        public float antaniGain { get; set; }
        public float minimumForceFeedback { get; set; }
        public float brakeGamma { get; set; }
        public int combinedPedals { get; set; }
    }

    public class Uicommandbuttonlist
    {
        public int buttonIndex { get; set; }
        public int powIndex { get; set; }
        public int powValue { get; set; }
        public string keyName { get; set; }
        public string gamepadButtonName { get; set; }
        public string instantActionCode { get; set; }
        public string extendedActionCode { get; set; }
        public float extendedTime { get; set; }
        public string pinkieInstanceActionCode { get; set; }
        public string pinkieExtendedActionCode { get; set; }
    }

    /// <summary>
    /// Same members as Uicommandbuttonlist; a device keeps its UI buttons and its race buttons as
    /// arrays of these two separate types.
    /// </summary>
    public class Racecommandbuttonlist2
    {
        public int buttonIndex { get; set; }
        public int powIndex { get; set; }
        public int powValue { get; set; }
        public string keyName { get; set; }
        public string gamepadButtonName { get; set; }
        public string instantActionCode { get; set; }
        public string extendedActionCode { get; set; }
        public float extendedTime { get; set; }
        public string pinkieInstanceActionCode { get; set; }
        public string pinkieExtendedActionCode { get; set; }
    }

    public class Racecommandaxislist
    {
        public int axisIndex { get; set; }
        public string axisCode { get; set; }
        public float minRange { get; set; }
        public float maxRange { get; set; }
        public bool isCombined { get; set; }
    }
}
