/*
 * Full inventory condition run by InventoryService.Check. Its Check accepts every order by setting
 * an empty message and returning true, so the full check never stops a flow.
 */
using System.Collections.Generic;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services.Implementations
{
    public class SaleInventoryFullCheck : IInventoryCondition
    {
        /// <summary>
        /// 完整检查
        /// </summary>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单包含的库存项</param>
        /// <param name="msg">返回的消息</param>
        /// <returns></returns>
        public bool Check(IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            msg = "";
            return true;
        }
    }
}
