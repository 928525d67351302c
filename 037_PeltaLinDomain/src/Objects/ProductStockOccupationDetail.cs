/*
 * Describes one stock-occupation entry for a product: its user, batch and order number, the
 * operation and order kinds, the quantity changed, when it was created and its state. JsonProperty
 * attributes fix the JSON names, such as uid and batchNO, and CreateProductStockOccupationDetail
 * reads DataRow columns with those same names. It is the element type of the list carried by
 * ProductStockOccupationRequestModel.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ProductStockOccupationDetail
    {
        /// <summary>
        /// Serialized as uid even though the property is spelled UId.
        /// </summary>
        [JsonProperty("uid")]
        public long UId { get; set; }

        [JsonProperty("userId")]
        public int UserId { get; set; }

        [JsonProperty("productUid")]
        public long ProductUid { get; set; }

        [JsonProperty("batchNO")]
        public string BatchNO { get; set; }

        [JsonProperty("operationType")]
        public short OperationType { get; set; }

        [JsonProperty("orderType")]
        public short OrderType { get; set; }

        [JsonProperty("orderSn")]
        public string OrderSn { get; set; }

        /// <summary>
        /// Decimal amount by which this entry changes the product's occupied stock.
        /// </summary>
        [JsonProperty("stockChangeNum")]
        public decimal StockChangeNum { get; set; }

        [JsonProperty("createDatetime")]
        public DateTime CreateDatetime { get; set; }

        [JsonProperty("state")]
        public short State { get; set; }

        /// <summary>
        /// Reads the operationType, orderType and state columns as short to match the property
        /// types.
        /// </summary>
        public static ProductStockOccupationDetail CreateProductStockOccupationDetail(DataRow row)
        {
            return new ProductStockOccupationDetail()
            {
                UserId = row.GetValue<int>("userId"),
                UId = row.GetValue<long>("uid"),
                ProductUid = row.GetValue<long>("productUid"),
                BatchNO = row.GetValue<string>("batchNO"),
                OperationType = row.GetValue<short>("operationType"),
                OrderType = row.GetValue<short>("orderType"),
                OrderSn = row.GetValue<string>("orderSn"),
                StockChangeNum = row.GetValue<decimal>("stockChangeNum"),
                CreateDatetime = row.GetValue<DateTime>("createDatetime"),
                State = row.GetValue<short>("state")
            };
        }
    }
}
