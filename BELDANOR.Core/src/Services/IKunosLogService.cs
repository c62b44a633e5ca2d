/*
 * Contract for log matching: patterns keyed by KunosLogType are added, and results arrive through
 * the Match event or TryReadLogFile, with failures through Error.
 */
using BELDANOR.Core.Enums;
using BELDANOR.Core.Types;
using System;
using System.Collections.Generic;

namespace BELDANOR.Core.Services
{
    public interface IKunosLogService
    {
        public event Action<KunosLogMatch> Match;
        public event Action<Exception> Error;
        void AddPattern(Dictionary<KunosLogType, string> patterns);
        public void Dispose();
        bool TryReadLogFile(KunosLogType type, out KunosLogMatch match);
    }
}
