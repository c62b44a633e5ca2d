using System;

namespace ACCTV.Library.Exceptions
{
    class SteamClientExceptions
    {
    }

    public class SteamNotRunningException : Exception
    {
        public SteamNotRunningException() : base() { }
    }

    public class SteamNotFoundException : Exception
    {
        public SteamNotFoundException() : base() { }
    }

    public class SteamDllNotFoundException : Exception
    {
        public SteamDllNotFoundException() : base() { }
    }

    public class SteamFunctionsNotFoundException : Exception
    {
        public SteamFunctionsNotFoundException() : base() { }
    }
}
