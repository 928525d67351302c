/*
 * Inventory precondition run first by InventoryService.Precheck. Its Check accepts every order and
 * item list by setting an empty message and returning true, so the loop always moves on to the
 * next condition.
 */
using System.Collections.Generic;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public class SaleInventoryPrecheckCondition : IInventoryCondition
    {
        /// <summary>
        /// 预检查
        /// </summary>
        /// <param name="order">订单</param>
        /// <param name="inventoryCosts">订单包含的库存项</param>
        /// <param name="msg">错误消息</param>
        /// <returns></returns>
        public bool Check(IInventoryCostOrder order, IEnumerable<IInventoryCostItem> inventoryCosts, out string msg)
        {
            msg = "";
            return true;
        }
    }
}
