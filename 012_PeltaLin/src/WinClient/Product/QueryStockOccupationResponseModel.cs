/*
 * Response shapes for a stock occupation query: per-product occupied totals, and individual
 * occupation records whose camelCase JSON names are mapped explicitly.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

namespace PeltaLin.WinClient.Product
{
    /// <summary>
    /// Either list stays null when its JSON key is absent, so check both lists before enumerating
    /// them.
    /// </summary>
    public class QueryStockOccupationResponseModel
    {
        public IEnumerable<ProductStockOccupation> productStockList { get; set; }
        public IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList { get; set; }
    }

    /// <summary>
    /// There are no JsonProperty attributes here, so the property names themselves are matched;
    /// Json.NET ignores the case difference between UserId and userId when reading.
    /// </summary>
    public class ProductStockOccupation
    {
        public int UserId { get; set; }
        public long productUid { get; set; }
        public decimal occupiedQuantity { get; set; }
    }

    /// <summary>
    /// One stock change entry. The JsonProperty attributes bind the camelCase wire names to
    /// PascalCase properties, so renaming a property leaves its JSON name unchanged.
    /// </summary>
    public class ProductStockOccupationDetail
    {
        /// <summary>
        /// 记录id
        /// </summary>
        [JsonProperty("uid")]
        public long UId { get; set; }
        /// <summary>
        /// uid
        /// </summary>
        [JsonProperty("userId")]
        public int UserId { get; set; }
        /// <summary>
        /// 对应商品uid
        /// </summary>
        [JsonProperty("productUid")]
        public long ProductUid { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>
        [JsonProperty("batchNO")]
        public string BatchNO { get; set; }
        /// <summary>
        /// 库存操作类型
        /// </summary>
        [JsonProperty("operationType")]
        public short OperationType { get; set; }
        /// <summary>
        /// 订单类型
        /// </summary>
        [JsonProperty("orderType")]
        public short OrderType { get; set; }
        /// <summary>
        /// 订单流水号
        /// </summary>
        [JsonProperty("orderSn")]
        public string OrderSn { get; set; }
        /// <summary>
        /// 库存变动数量
        /// </summary>
        [JsonProperty("stockChangeNum")]
        public decimal StockChangeNum { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("createDatetime")]
        public DateTime CreateDatetime { get; set; }
        /// <summary>
        /// 状态(1=处理中 2=完成)
        /// </summary>
        [JsonProperty("state")]
        public short State { get; set; }
    }
}
