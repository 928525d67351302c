/*
 * Reads and writes the last notify flags for given message types, plus the latest web order flag.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface INotifyFlagRepository
    {
        /// <summary>
        /// 获取最近的订单编号
        /// </summary>
        /// <returns></returns>
        List<NotifyFlag> GetLastNotifys(int[] messageTypes);

        /// <summary>
        /// Stores a whole list of flags in one call.
        /// </summary>
        bool SetLastNotifys(List<NotifyFlag> notifys);

        NotifyFlag GetLastWebOrderNotify();
    }
}
