using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Service expiration messages keyed by VIP type number.
    /// </summary>
    public interface IServiceExpirationLogRepository
    {
        /// <summary>
        /// 查询服务到期消息
        /// </summary>
        /// <returns></returns>
        List<ServiceExpirationLog> ServiceExpirationLogs();

        /// <summary>
        /// 新增服务到期消息记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool AddServiceExpirationLogRepository(ServiceExpirationLog model);

        /// <summary>
        /// 根据顾客编号查询服务到期消息
        /// </summary>
        /// <param name="vipTypeNumber"></param>
        /// <returns></returns>
        ServiceExpirationLog GetServiceExpirationLogByVipTypeNumber(long vipTypeNumber);
    }
}
