using PeltaLin.Domain.Objects.Print;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Storage contract for kitchen print records. Each call reports success as a bool instead of
    /// throwing, so callers must check the result. Only status-related updates go through here.
    /// </summary>
    public interface IKdsHistoryRepository
    {
        /// <summary>
        /// 保存打印记录
        /// </summary>
        /// <param name="history"></param>
        /// <returns></returns>
        bool SaveHistory(KdsHistory history);

        /// <summary>
        /// 更新打印记录状态
        /// </summary>
        /// <param name="history"></param>
        /// <returns></returns>
        bool UpdateHistoryStatus(KdsHistory history);
    }
}
