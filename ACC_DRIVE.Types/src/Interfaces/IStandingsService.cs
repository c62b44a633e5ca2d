/*
 * Exposes standings text in Data, with events carrying a string change and a session TimeSpan.
 */
using ACC_DRIVE.Types.Types;
using System;

namespace ACC_DRIVE.Types.Interfaces
{
    public interface IStandingsService
    {
        event Action<string> Changed;
        event Action<TimeSpan> SessionUpdate;
        string Data { get; set; }
    }
}
