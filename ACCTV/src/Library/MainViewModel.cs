/*
 * Gives static read and write access to the shared Globals.Time value.
 */
using ACCTV.Datatypes;
using ACCTV.Helper;

namespace ACCTV.Library;

public class MainViewModel
{
    #region Access to Global classes
    public static DateTime GlobalTime
    {
        get => Globals.Time;
        set => Globals.Time = value;
    }
    #endregion
}
