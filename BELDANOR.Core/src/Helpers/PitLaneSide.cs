/*
 * Pit lane side with no zero member, so an uninitialized value matches neither side despite
 * DefaultValue.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BELDANOR.Core.Helpers
{
    [DefaultValue(PitLaneSide.Right)]
    public enum PitLaneSide
    {
        [EnumMember(Value = "Left")]
        Left = -1,

        [EnumMember(Value = "Right")]
        Right = 1,
    }
}
