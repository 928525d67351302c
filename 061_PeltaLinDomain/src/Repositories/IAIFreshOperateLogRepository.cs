/*
 * Persists AIFreshOperateLogModel entries through Add and UpdateSent. The list query selects
 * entries by an int isUpload value.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAIFreshOperateLogRepository
    {
        bool Add(AIFreshOperateLogModel model);
        bool UpdateSent(AIFreshOperateLogModel model);
        IEnumerable<AIFreshOperateLogModel> GetAIFreshOperateLogModelList(int isUpload);
    }
}
