/*
 * Carries one take-away subitem of a socket order: names, barcode, comment, prices, totals,
 * quantity, discounts and attributes. Rows from a DataTable become instances through
 * CreateProduct. Attributes can arrive in two shapes: OpenApiProductAttribute through attrs, or a
 * JSON string column parsed into ProductAttribute items. Both shapes end up in
 * OrderItemAttributes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects {
    [Serializable]
    public class SocketOrderItemTakeAwaySubitem {


        public long id { get; set; }
        public long productOrderId { get; set; }
        public long productOrderItemId { get; set; }
        public string productName { get; set; }
        public long productUid { get; set; }
        public string productBarcode { get; set; }
        public string comment { get; set; }
        public Decimal eShopSellPrice { get; set; }
        public Decimal productEShopSellPrice { get; set; }
        public Decimal productBuyPrice { get; set; }
        public Decimal productSellPrice { get; set; }
        public Decimal productTotalAmount { get; set; }
        public Decimal productTotalProfit { get; set; }
        public Decimal productQuantity { get; set; }

        public Decimal manualDiscount { get; set; }
        public String discountTypes { get; set; }
        public List<ProductAttribute> OrderItemAttributes { get; set; }

        /// <summary>
        /// Backing field for attrs; only the attrs setter writes it, so it stays null on objects
        /// built by CreateProduct.
        /// </summary>
        private List<OpenApiProductAttribute> _attrs;
        public List<OpenApiProductAttribute> attrs {
            get => _attrs;
            set {
                this._attrs = value;
                // Each item is converted with 'as', so an element that is not a ProductAttribute
                // becomes a null entry. A null value sets OrderItemAttributes to null as well.
                // Setting OrderItemAttributes directly afterwards does not change _attrs.
                this.OrderItemAttributes = value?.Select(o => o as ProductAttribute)?.ToList();
            }
        }

        /// <summary>
        /// Reads every column by its exact name through GetValue&lt;T&gt;, so a renamed column in
        /// the query breaks the mapping. OrderItemAttributes is filled from the JSON text in the
        /// orderItemAttributes column, not through attrs.
        /// </summary>
        public static SocketOrderItemTakeAwaySubitem CreateProduct(DataRow row) {
            var product = new SocketOrderItemTakeAwaySubitem { id = row.GetValue<long>("id"),
            productOrderId = row.GetValue<long>("productOrderId"),
            productOrderItemId = row.GetValue<long>("productOrderItemId"),
            productName = row.GetValue<string>("productName"),
            productUid = row.GetValue<long>("productUid"),
            productBarcode = row.GetValue<string>("productBarcode"),
            comment = row.GetValue<string>("comment"),
            eShopSellPrice = row.GetValue<decimal>("eShopSellPrice"),
            productEShopSellPrice = row.GetValue<decimal>("productEShopSellPrice"),
            productBuyPrice = row.GetValue<decimal>("productBuyPrice"),
            productSellPrice = row.GetValue<decimal>("productSellPrice"),
            productTotalAmount = row.GetValue<decimal>("productTotalAmount"),
            productTotalProfit = row.GetValue<decimal>("productTotalProfit"),
            productQuantity = row.GetValue<decimal>("productQuantity"),
            manualDiscount = row.GetValue<decimal>("manualDiscount"),
            discountTypes = row.GetValue<string>("discountTypes"),
            OrderItemAttributes = row.GetValue<string>("orderItemAttributes").ToObject<List<ProductAttribute>>()
            };
            return product;
        }

       
    }
}
