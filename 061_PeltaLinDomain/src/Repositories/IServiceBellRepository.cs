/*
 * Reads service bell calls by table status, and counts, reads, adds and checks service bell
 * ranges.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IServiceBellRepository
    {
        /// <summary>
        /// 根据餐桌状态id获取呼叫记录
        /// </summary>
        IEnumerable<ServiceBell> GetServiceBellsByTableStatusUid(long tableStatusUid);

        /// <summary>
        /// 根据餐桌状态列表获取呼叫记录
        /// </summary>
        IEnumerable<ServiceBell> GetServiceBellsByTableStatusUids(IEnumerable<long> tableStatusUids);

        /// <summary>
        /// Returns only a count, while GetServiceBellRanges returns the ranges themselves.
        /// </summary>
        int GetServiceBellRangeCount();

        IEnumerable<ServiceBellRange> GetServiceBellRanges();

        /// <summary>
        /// 添加服务铃铛拨打区间
        /// </summary>
        /// <param name="serviceBellRanges"></param>
        /// <returns></returns>
        bool AddServiceBellRange(IEnumerable<ServiceBellRange> serviceBellRanges);

        /// <summary>
        /// 是否在服务铃铛区间内生成
        /// </summary>
        /// <param name="tableUid"></param>
        /// <returns></returns>
        bool IsInServiceBellRange(long tableUid);
    }
}
