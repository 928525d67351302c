/*
 * Holds one package line of an order, with pricing, discount, package option and refund fields,
 * and builds it from a data row by column name.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SocketOrderPackage
    {
        public long id { get; set; }
        public long productOrderId { get; set; }
        public string orderNo { get; set; }
        public string productName { get; set; }
        public long userId { get; set; }
        public long productUid { get; set; }
        /// <summary>
        /// Nullable, so a missing quantity stays distinct from zero. Decimal? arithmetic with a
        /// null operand yields null. Example: quantity 2 times price 3.5 gives 7, but null times
        /// 3.5 gives null.
        /// </summary>
        public decimal? productQuantity { get; set; }
        public decimal? eShopSellPrice { get; set; }
        public decimal? productPrice { get; set; }
        public decimal? productTotalAmount { get; set; }
        public decimal? productTotalProfit { get; set; }
        public decimal? productDiscount { get; set; }
        /// <summary>
        /// Three states: true, false, or null when the column is null. A check such as
        /// isCustomerDiscount == true treats null as false.
        /// </summary>
        public bool? isCustomerDiscount { get; set; }
        public decimal? customerDiscount { get; set; }
        public decimal? customerPrice { get; set; }
        public long? promotionRuleUid { get; set; }
        public bool? isCustomerPoint { get; set; }
        public string discountTypes { get; set; }
        public long? packageUserId { get; set; }
        public long? packageUid { get; set; }
        public string packageOptionName { get; set; }
        public int state { get; set; }
        /// <summary>
        /// Null when the row has no refund. A lifted comparison such as refundQuantity &lt;
        /// productQuantity is false whenever either side is null.
        /// </summary>
        public decimal? refundQuantity { get; set; }
        public int? refundState { get; set; }
        public string comment { get; set; }

        /// <summary>
        /// Ids, names, option name, comment and state are read with GetValue. Prices, quantities,
        /// discount flags, package ids and refund fields are read with GetNullableValue, so a
        /// database null in those columns stays null instead of becoming 0 or false. The column
        /// string eshopSellPrice differs in case from the eShopSellPrice property, so the string
        /// must match the query's column, not the property name.
        /// </summary>
        public static SocketOrderPackage CreateSocketOrderItem(DataRow row)
        {
            return new SocketOrderPackage
            {
                id = row.GetValue<long>("id"),
                userId = row.GetValue<long>("userId"),
                productName = row.GetValue<string>("productName"),
                productOrderId = row.GetValue<long>("productOrderId"),
                orderNo = row.GetValue<string>("orderNo"),
                productUid = row.GetValue<long>("productUid"),
                productQuantity = row.GetNullableValue<decimal>("productQuantity"),
                eShopSellPrice = row.GetNullableValue<decimal>("eshopSellPrice"),
                productPrice = row.GetNullableValue<decimal>("productPrice"),
                productTotalAmount = row.GetNullableValue<decimal>("productTotalAmount"),
                productTotalProfit = row.GetNullableValue<decimal>("productTotalProfit"),
                productDiscount = row.GetNullableValue<decimal>("productDiscount"),
                isCustomerDiscount = row.GetNullableValue<bool>("isCustomerDiscount"),
                customerDiscount = row.GetNullableValue<decimal>("customerDiscount"),
                customerPrice = row.GetNullableValue<decimal>("customerPrice"),
                promotionRuleUid = row.GetNullableValue<long>("promotionRuleUid"),
                isCustomerPoint = row.GetNullableValue<bool>("isCustomerPoint"),
                discountTypes = row.GetValue<string>("discountTypes"),
                packageUserId = row.GetNullableValue<long>("packageUserId"),
                packageUid = row.GetNullableValue<long>("packageUid"),
                packageOptionName = row.GetValue<string>("packageOptionName"),
                state = row.GetValue<int>("state"),
                refundQuantity = row.GetNullableValue<decimal>("refundQuantity"),
                refundState = row.GetNullableValue<int>("refundState"),
                comment = row.GetValue<string>("comment"),
            };
        }
    }
}
