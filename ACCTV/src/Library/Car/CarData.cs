/*
 * Fields-only record of brake bias plus nullable maxima that stay null until set.
 */
namespace ACCTV.Library.Car;

public class CarData
{
    public float BrakeBias;
    public int? ShiftRpm;
    public int? MaxRpm;
    public int? MaxSteerAngle;
    public int? MaxEngineMap;

    public int? MaxABS;
    public int? MaxTC1;
    public int? MaxTC2;
}
