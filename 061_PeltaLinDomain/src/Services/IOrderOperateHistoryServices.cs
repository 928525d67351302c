using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Records special cashier operations on orders and summarizes them for reports.
    /// </summary>
    public interface IOrderOperateHistoryServices : IBaseServices
    {
        /// <summary>
        /// 新增操作历史记录
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isUpload"></param>
        void addOrderOperateHistories(OrderOperateHistory model, bool isUpload);

        /// <summary>
        /// 特殊操作汇总
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        IEnumerable<SpecialOperationSummary> SpecialOperationSummary(DateTime? dtStart, DateTime? dtEnd, out string msg);
    }
}
