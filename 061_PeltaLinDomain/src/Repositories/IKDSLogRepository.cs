/*
 * Saves KDS log entries and deletes history log entries based on a day count.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IKdsLogRepository
    {
        bool SaveKdsLog(KdsLog kdsLog);

        bool DeleteHistoryLog(int days);
    }
}
