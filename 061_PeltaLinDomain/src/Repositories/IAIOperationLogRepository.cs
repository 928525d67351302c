/*
 * Persists AIOperationLogModel records keyed by uid and grouped by vticketUid. Queries return one
 * ticket's entries, optionally narrowed to one AIOperationLogType. Separate removal methods delete
 * by record uid or by ticket.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIOperationLogRepository
    {
        bool Add(AIOperationLogModel model);

        bool RemoveAll(long uid);

        bool RemoveRecord(long uid);

        bool RemoveCompleteTicketData(long vticketUid);

        bool RemoveTicketData(long vticketUid); 

        IEnumerable<AIOperationLogModel> GetAIOperationLog(long vticketUid);

        bool ReplaceRecord(AIOperationLogModel aIOperationLogModel);

        IEnumerable<AIOperationLogModel> GetAIOperationLog(long vticketUid, AIOperationLogType operateLogType);
    }
}
