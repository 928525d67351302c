/*
 * Persists AIToolSyncMessage headers and their AIToolSyncMessageDetail rows. Details carry an
 * execute status: failed ones can be listed, a status can be updated, and a detail can be looked
 * up by barcode, url, cmd and status. Both tables are deleted by a day count.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIToolSyncMessageRepository
    {

        AIToolSyncMessage GetAIToolSyncMessage(long uid);
        bool Add(AIToolSyncMessage aIToolSyncMessage);
        bool Delete(int day);

        List<AIToolSyncMessageDetail> GetFailAIToolSyncMessageDetail();
        bool AddAIToolSyncMessageDetail(AIToolSyncMessageDetail aiToolSyncMessageDetail);
        bool UpdateAIToolSyncMessageDetailStatus(AIToolSyncMessageDetail aiToolSyncMessageDetail);

        bool DeleteAIToolSyncMessageDetail(int day);

        AIToolSyncMessageDetail GetAIToolSyncMessageDetail(string barcode, string url, string cmd, int executeStatus);
    }
}
