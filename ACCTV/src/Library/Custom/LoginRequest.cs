/*
 * Login payload; MachineName is filled from the local machine on construction.
 */
using System;

namespace ACCTV.Library.Custom;

public class LoginRequest
{
    public Guid Key { get; set; }
    public Guid MachineId { get; set; }
    public string MachineName = Environment.MachineName;
    public AppName AppName { get; set; }
}
