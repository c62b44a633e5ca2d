// Stand-in for the Steam client, a sign-in service that is not here. Constructed with the signed-in user's
// Steam id, it gives that id; constructed without one, Steam is not running and GetSteamId throws.
namespace ACCTV.Library.Exceptions
{
    public class SteamBridge
    {
        private readonly ulong? signedInSteamId;

        public SteamBridge(ulong? signedInSteamId = null)
        {
            this.signedInSteamId = signedInSteamId;
        }

        /// <summary>
        /// Throws SteamNotRunningException when constructed without an id; there is no fallback id.
        /// </summary>
        public ulong GetSteamId()
        {
            return signedInSteamId ?? throw new SteamNotRunningException();
        }
    }
}
