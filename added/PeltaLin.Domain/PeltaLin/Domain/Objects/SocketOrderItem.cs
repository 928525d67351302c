/*
 * Describes one product line of a web order and moves it between a database row and JSON.
 * CreateSocketOrderItem reads each column by its camel-case name into the matching property,
 * parsing the attribute column from JSON text. GetProductAtrributeToJson turns the attribute list
 * back into that text. These two are the ends of the attribute round trip, so they must agree on
 * the shape of ProductAttribute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One product line of a web (socket) order, as stored in the socketOrderItem table.
    /// </summary>
    [Serializable]
    public class SocketOrderItem
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public long ProductUid { get; set; }
        public string ProductName { get; set; }
        public string ProductBarcode { get; set; }
        /// <summary>
        /// Nullable, unlike RefundQuantity and the discount doubles, so it can hold no value at
        /// all.
        /// </summary>
        public double? ProductQuantity { get; set; }
        public decimal ProductPrice { get; set; }
        public double ProductDiscount { get; set; }
        public decimal ProductTotalAmount { get; set; }
        public decimal ProductTotalProfit { get; set; }
        public bool IsCustomerDiscount { get; set; }
        public double CustomerDiscount { get; set; }
        public decimal CustomerPrice { get; set; }
        public bool IsCustomerPoint { get; set; }
        public long PromotionRuleUId { get; set; }
        public decimal? CustomerPassProductUseCount { get; set; }
        public long AppliedCustomerPassProductUid { get; set; }
        public string Comment { get; set; }
        public int kdsState { get; set; }
        public string DiscountTypes { get; set; }
        public decimal EshopSellPrice { get; set; }
        public decimal ProductEShopSellPrice { get; set; }
        public long PackageComboGroupUid { get; set; }
        public long PackageUid { get; set; }
        public int PackageCount { get; set; }
        public string sceneMarketingRule { get; set; }
        public double RefundQuantity { get; set; }
        public int State { get; set; }
        public decimal? TotalAmount { get; set; }
        public decimal TakeAwayNum { get; set; }
        public string CartId { get; set; }
        /// <summary>
        /// CartName and orderItemTakeawaySubItems are not read by CreateSocketOrderItem, so a line
        /// built from a row leaves both null.
        /// </summary>
        public string CartName { get; set; }
        public List<ProductAttribute> OrderItemAttributes { get; set; }
        public List<SocketOrderItemTakeAwaySubitem> orderItemTakeawaySubItems { get; set; }

        /// <summary>
        /// The line's attributes as JSON (the form the orderItemAttributes column holds); null when it has none.
        /// </summary>
        public string GetProductAtrributeToJson(bool indented)
        {
            // An empty list is treated like a missing one, so both give null and never the text
            // [].
            if (OrderItemAttributes == null || OrderItemAttributes.Count == 0)
            {
                return null;
            }
            // The indented flag only changes whitespace; both forms parse back to the same list.
            return JsonConvert.SerializeObject(OrderItemAttributes, indented ? Formatting.Indented : Formatting.None);
        }

        /// <summary>
        /// Builds a line from one socketOrderItem row, reading each column by name.
        /// </summary>
        public static SocketOrderItem CreateSocketOrderItem(DataRow row)
        {
            // Properties that are nullable are read with nullable type arguments (productQuantity,
            // customerPassProductUseCount, totalAmount), while every other column is read as a
            // plain value type or string.
            return new SocketOrderItem
            {
                Id = row.GetValue<long>("id"),
                OrderId = row.GetValue<long>("orderId"),
                ProductUid = row.GetValue<long>("productUid"),
                ProductName = row.GetValue<string>("productName"),
                ProductBarcode = row.GetValue<string>("productBarcode"),
                ProductQuantity = row.GetValue<double?>("productQuantity"),
                ProductPrice = row.GetValue<decimal>("productPrice"),
                ProductDiscount = row.GetValue<double>("productDiscount"),
                ProductTotalAmount = row.GetValue<decimal>("productTotalAmount"),
                ProductTotalProfit = row.GetValue<decimal>("productTotalProfit"),
                IsCustomerDiscount = row.GetValue<bool>("isCustomerDiscount"),
                CustomerDiscount = row.GetValue<double>("customerDiscount"),
                CustomerPrice = row.GetValue<decimal>("customerPrice"),
                IsCustomerPoint = row.GetValue<bool>("isCustomerPoint"),
                PromotionRuleUId = row.GetValue<long>("promotionRuleUId"),
                CustomerPassProductUseCount = row.GetValue<decimal?>("customerPassProductUseCount"),
                AppliedCustomerPassProductUid = row.GetValue<long>("appliedCustomerPassProductUid"),
                Comment = row.GetValue<string>("comment"),
                kdsState = row.GetValue<int>("kdsState"),
                DiscountTypes = row.GetValue<string>("discountTypes"),
                EshopSellPrice = row.GetValue<decimal>("eshopSellPrice"),
                ProductEShopSellPrice = row.GetValue<decimal>("productEShopSellPrice"),
                PackageComboGroupUid = row.GetValue<long>("packageComboGroupUid"),
                PackageUid = row.GetValue<long>("packageUid"),
                PackageCount = row.GetValue<int>("packageCount"),
                sceneMarketingRule = row.GetValue<string>("sceneMarketingRule"),
                RefundQuantity = row.GetValue<double>("refundQuantity"),
                State = row.GetValue<int>("state"),
                TotalAmount = row.GetValue<decimal?>("totalAmount"),
                TakeAwayNum = row.GetValue<decimal>("takeAwayNum"),
                CartId = row.GetValue<string>("cartId"),
                OrderItemAttributes = row.GetValue<string>("orderItemAttributes").ToObject<List<ProductAttribute>>()
            };
        }
    }
}
