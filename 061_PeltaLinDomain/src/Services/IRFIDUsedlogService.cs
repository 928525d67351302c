/*
 * Records RFID usage logs, returns RFIDUsedlog entries for given rfid strings, and rebinds them;
 * each call returns a bool plus msg.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IRFIDUsedlogService
    {
        bool Use(IEnumerable<RFIDUsedlog> usedlogs,out string msg);
        bool CheckUsedLogs(IEnumerable<string> rfids,out IEnumerable<RFIDUsedlog> usedlogs, out string msg);

        bool Rebind(IEnumerable<string> rfids, out string msg);
    }
}
