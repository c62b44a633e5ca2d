/*
 * Result of a key check; SteamIdent prefers the name over the numeric id.
 */
using System;

namespace ACCTV.Library.Custom;

public class KeyResponse
{
    public KeyState KeyState;
    public string SteamName;
    public ulong SteamId;
    public Exception LoginException;

    public string SteamIdent() => SteamName ?? SteamId.ToString();
}
