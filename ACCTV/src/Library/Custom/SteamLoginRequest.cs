/*
 * Login payload carrying activation key, Steam id and app name.
 */
using System;

namespace ACCTV.Library.Custom;

public class SteamLoginRequest
{
    public Guid Key { get; set; }
    public ulong SteamId { get; set; }
    public AppName AppName { get; set; }
}
