using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Cashier lookups and enable state.
    /// </summary>
    public interface ICashierRepository
    {
        /// <summary>
        /// 根据操作员编码，返回该操作员信息
        /// </summary>
        /// <param name="cashierNumber">操作员编码</param>
        /// <returns></returns>
        Cashier GetCashier(string cashierNumber);

        /// <summary>
        /// 设置操作员启用状态
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        bool SetCashierEnableState(long uid, int enable);

        /// <summary>
        /// Returns every cashier record.
        /// </summary>
        List<Cashier> GetAllCashier();
    }
}
