/*
 * Strategy steps with implicit values; Error is 0, so an unset status reads as Error.
 */
namespace BELDANOR.Core.Types.Net
{
    public enum StrategyStatus
    {
        Error,
        Ready,
        Started,
        Fuel,
        TyreChange,
        TyreCompound,
        TyreSet,
        TyrePressure,
        Driver,
        Repairs,
        Completed
    }
}
