/*
 * Declares an interface with no members, so implementing it needs no code.
 */
namespace ACCTV.Interfaces.Broadcasting;

public interface IBroadcastingPageViewModel
{
}
