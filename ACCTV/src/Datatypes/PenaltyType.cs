/*
 * Lists the penalty kinds; None, the first member, is the default value.
 */
namespace ACCTV.Datatypes;

public enum PenaltyType
{
    None,
    Through,
    StopGo10,
    StopGo20,
    StopGo30
}
