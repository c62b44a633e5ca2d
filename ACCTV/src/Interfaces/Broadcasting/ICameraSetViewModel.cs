/*
 * An interface without members; any class can implement it as it is.
 */
namespace ACCTV.Interfaces.Broadcasting;

public interface ICameraSetViewModel
{
}
