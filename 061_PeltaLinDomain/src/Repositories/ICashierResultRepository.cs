using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Shift hand-over records for each cashier. Records are deleted by their own id, not by the
    /// cashier id.
    /// </summary>
    public interface ICashierResultRepository
    {
        /// <summary>
        /// 根据收银员Id获取最近的交班
        /// </summary>
        /// <param name="cashierId">收银员Id</param>
        /// <returns>收银员交班记录</returns>
        CashierResult GetLastCashierResultByCashierId(Int64 cashierId);

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="cashierResult"></param>
        /// <returns></returns>
        bool Add(CashierResult cashierResult);

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="cashierResult"></param>
        /// <returns></returns>
        bool Modify(CashierResult cashierResult);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool DeleteById(Int64 id);
    }
}
