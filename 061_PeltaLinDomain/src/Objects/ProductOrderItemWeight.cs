/*
 * Serializable record of the actual weight served for one product order item, with the cashier,
 * the creation time and the last operation time.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Persistence;
using System;
using System.Data.Common;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商品实际出餐重量
    /// </summary>
    [Serializable]
    public class ProductOrderItemWeight
    {
        public long uid { get; set; }

        public long productOrderItemId { get; set; }

        public decimal actualWeight { get; set; }

        public long cashierUid { get; set; }

        public DateTime createDateTime { get; set; }

        public DateTime lastOperateTime { get; set; }
    }
}
