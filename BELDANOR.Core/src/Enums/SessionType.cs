/*
 * Session kinds; the values are explicit, so member order does not affect them.
 */
namespace BELDANOR.Core.Enums
{
    public enum SessionType
    {
        Race = 10,
        Qualy = 4,
        Practice = 0,
    }
}
