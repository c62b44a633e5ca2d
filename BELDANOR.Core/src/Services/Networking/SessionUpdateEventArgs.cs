/*
 * Event data wrapping one SessionUpdate, set only at initialization.
 */
using System;

using BELDANOR.Core.Types.Net;

namespace BELDANOR.Core.Services.Networking
{
    public class SessionUpdateEventArgs : EventArgs
    {
        public SessionUpdate SessionUpdate { get; init; }
    }
}
