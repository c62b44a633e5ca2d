// Stand-in for the pages of ACC's shared memory (physics, graphics, static info) and their enums:
// only the fields that the project's code uses.
namespace AssettoCorsaSharedMemory;

public enum AC_STATUS
{
    AC_OFF,
    /// <summary>
    /// The game's shared memory has a replay state with value 1 that this stub lacks; AC_LIVE is
    /// set to 2 so that it and AC_PAUSE (3) keep the game's values.
    /// </summary>
    AC_LIVE = 2,
    AC_PAUSE
}

public enum AC_SESSION_TYPE
{
    AC_RACE = 2
}

public enum ACC_TRACK_GRIP_STATUS
{
}

public enum ACC_RAIN_INTENSITY
{
}

public enum AC_PENALTY_TYPE
{
}

public struct accVec3
{
    public float x;
    public float y;
    public float z;
}

public struct Physics
{
    public int PacketId;
    public float Gas;
    public float Brake;
    public float Fuel;
    public int Rpms;
    public float SteerAngle;
    public float SpeedKmh;
    public float[] AccG;
    public float[] WheelSlip;
    public float[] WheelsPressure;
    public float[] tyreTemp;
    public float[] BrakeTemp;
    public float[] padLife;
    public float[] SuspensionTravel;
    public float[] CarDamage;
    public float[] suspensionDamage;
    public float Heading;
    public float BrakeBias;
    public float TcInAction;
    public float AbsInAction;
    public float FinalFF;
    public int PitLimiterOn;
    public int isEngineRunning;
    public int frontBrakeCompound;
    public int rearBrakeCompound;
}

public struct Graphics
{
    public AC_STATUS Status;
    public AC_SESSION_TYPE session;
    public int iCurrentTime;
    public int position;
    public float sessionTimeLeft;
    public float distanceTraveled;
    public float normalizedCarPosition;
    public accVec3[] carCoordinates;
    public int[] carIDs;
    public int playerCarID;
    public int isInPitLane;
    public int isSetupMenuVisible;
    public int TC;
    public int TCCUT;
    public int ABS;
    public int rainTyres;
    public int currentTyreSet;
    public int mfdTyreSet;
    public float mfdFuelToAdd;
    public float usedFuel;
    public float fuelEstimatedLaps;
}

public struct StaticInfo
{
    public string Track;
    public float MaxFuel;
}
