/*
 * Declares one operation that saves a KdsLog entry and returns whether it succeeded.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// KDS交互日志仓储
    /// </summary>
    public interface IKdsLogRepository
    {
        bool SaveKdsLog(KdsLog kdsLog);
    }
}
