/*
 * Wraps a list of order operation history entries in an API request model, ready to be sent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class AddOrderOperateHistoriesRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单操作历史集合
        /// </summary>
        public List<OrderOperateHistory> orderOperateHistories { get; set; }
    }
}
