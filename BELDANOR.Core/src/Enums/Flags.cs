/*
 * Names the flag colours; None is the enum's default value.
 */
namespace BELDANOR.Core.Enums
{
    public enum Flags
    {
        None,
        Green,
        Yellow,
        Blue,
        Red,
        White
    }
}
