/*
 * Signed pit lane side serialized by name; Left is -1 and Right is 1, leaving default 0 unnamed.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BELDANOR.Core.Services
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
