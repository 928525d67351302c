using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 校验条件接口
    /// Default
    /// </summary>
    public interface IInventoryCondition
    {//交货  调拨
        /// <summary>
        /// 校验条件
        /// </summary>
        /// <param name="order"></param>
        /// <param name="inventoryCosts"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool Check(IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg);
    }
}
