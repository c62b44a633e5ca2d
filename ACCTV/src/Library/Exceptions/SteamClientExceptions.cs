/*
 * Exception hierarchy for Steam client failures: each specific case derives from
 * SteamClientException, so catching the base covers them all. None of them carries a message or an
 * inner exception.
 */
using System;

namespace ACCTV.Library.Exceptions
{
    public class SteamClientException : Exception
    {
    }

    public class SteamNotRunningException : SteamClientException
    {
        public SteamNotRunningException() : base() { }
    }

    public class SteamNotFoundException : SteamClientException
    {
        public SteamNotFoundException() : base() { }
    }

    public class SteamDllNotFoundException : SteamClientException
    {
        public SteamDllNotFoundException() : base() { }
    }

    public class SteamFunctionsNotFoundException : SteamClientException
    {
        public SteamFunctionsNotFoundException() : base() { }
    }
}
