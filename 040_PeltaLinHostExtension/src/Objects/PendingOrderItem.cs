/*
 * Describes one line of a pending order: the product, its prices, discounts, tax, quantity and
 * subtotal, combo-group promotion fields, attributes, batch and dish status. The static Create
 * fills it from a DataRow, reading scalar columns through GetValue and the nested OrderBatch and
 * ProductAttributes through GetJsonValue. Each item points at its order through PendingOrderUid.
 * AddPendingOrderRequestModel, PendingOrderExtend and ZhuanCaiRequestModel hold items in sequences
 * next to their PendingOrder.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public class PendingOrderItem
    {
        public Int64 Id { get; set; }
        public Int64 Uid { get; set; }

        public int UserId { get; set; }
        public Int64 PendingOrderUid { get; set; }
        public Int64 ProductUid { get; set; }
        public bool IsNullCodeProduct { get; set; }
        public Decimal BuyPrice { get; set; }
        public Decimal SellPrice { get; set; }
        public Decimal SystemPrice { get; set; }
        public Decimal CustomerPrice { get; set; }
        public Decimal CustomerDiscount { get; set; }
        public Decimal ManualDiscount { get; set; }
        public Decimal PromotionDiscount { get; set; }
        public Decimal PromotionalPrice { get; set; }
        /// <summary>
        /// This property is nullable and is filled from the additionalPrice column rather than a
        /// column of its own name.
        /// </summary>
        public Decimal? ProductAttributeSubtotal { get; set; }
        /// <summary>
        /// This property is nullable and is filled from the dsiscountedAdditionalPrice column
        /// rather than a column of its own name.
        /// </summary>
        public Decimal? DiscountedProductAttributeSubtotal { get; set; }
        public decimal Quantity { get; set; }
        public decimal SellPriceWithoutTax { get; set; }
        public decimal TaxFee { get; set; }
        public string PromotionComboGroupBatchNo { get; set; }
        public Int64 PromotionComboGroupUid { get; set; }
        public Decimal PromotionComboGroupQuantity { get; set; }
        public string PromotionComboGroupName { get; set; }
        public Decimal PromotionComboGroupSystemPrice { get; set; }
        public Decimal PromotionComboGroupSellPrice { get; set; }
        public Int64 PromotionComboGroupRuleUid { get; set; }
        public string ProductName { get; set; }
        public string Barcode { get; set; }
        public string ScanBarcode { get; set; }
        public Decimal TotalProfit { get; set; }
        public decimal SubTotal { get; set; }
        public string GiveReason { get; set; }

        public Int64 OrderBatchUid { get; set; }
        /// <summary>
        /// Create fills OrderBatchUid from a plain column and this object through GetJsonValue from
        /// a separate OrderBatch column, so the two are read independently and are not compared.
        /// </summary>
        public OrderBatch OrderBatch { get; set; }

        /// <summary>
        /// Create reads this sequence of ProductAttribute through GetJsonValue from the
        /// productAttributes column.
        /// </summary>
        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }
        public string Guiders { get; set; }

        /// <summary>
        /// ModifyDishesStatusRequestModel carries this same enum type as a single value for the
        /// request.
        /// </summary>
        public DishesStatus DishesStatus { get; set; }

        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        public string DiscountDetails { get; set; }
        public string Remark { get; set; }

        /// <summary>
        /// Create never sets this, so every item read from a row carries null here; it is the only
        /// property left out of that mapping.
        /// </summary>
        public decimal? HistoryQuantity { get; set; }

        /// <summary>
        /// Most columns are named like their property with a lower-case first letter. OrderBatch
        /// and PromotionDiscount are looked up by their capitalized names instead. The two
        /// attribute subtotals come from additionalPrice and dsiscountedAdditionalPrice, so a
        /// schema change must update these strings one by one.
        /// </summary>
        public static PendingOrderItem Create(DataRow row)
        {
            return new PendingOrderItem
            {
                Id = row.GetValue<Int64>("id"),
                Barcode = row.GetValue<string>("barcode"),
                BuyPrice = row.GetValue<Decimal>("buyPrice"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                CustomerDiscount = row.GetValue<Decimal>("customerDiscount"),
                CustomerPrice = row.GetValue<Decimal>("customerPrice"),
                DishesStatus = row.GetValue<DishesStatus>("dishesStatus"),
                GiveReason = row.GetValue<string>("giveReason"),
                Guiders = row.GetValue<string>("guiders"),
                IsNullCodeProduct = row.GetValue<bool>("isNullCodeProduct"),
                ManualDiscount = row.GetValue<Decimal>("manualDiscount"),
                OrderBatch = row.GetJsonValue<OrderBatch>("OrderBatch"),
                OrderBatchUid = row.GetValue<Int64>("orderBatchUid"),
                PendingOrderUid = row.GetValue<Int64>("pendingOrderUid"),
                ProductAttributes = row.GetJsonValue<IEnumerable<ProductAttribute>>("productAttributes"),
                ProductName = row.GetValue<string>("productName"),
                ProductUid = row.GetValue<Int64>("productUid"),
                PromotionComboGroupBatchNo = row.GetValue<string>("promotionComboGroupBatchNo"),
                PromotionComboGroupName = row.GetValue<string>("promotionComboGroupName"),
                PromotionComboGroupQuantity = row.GetValue<Decimal>("promotionComboGroupQuantity"),
                PromotionComboGroupRuleUid = row.GetValue<Int64>("promotionComboGroupRuleUid"),
                PromotionComboGroupSellPrice = row.GetValue<Decimal>("promotionComboGroupSellPrice"),
                PromotionComboGroupSystemPrice = row.GetValue<Decimal>("promotionComboGroupSystemPrice"),
                PromotionComboGroupUid = row.GetValue<Int64>("promotionComboGroupUid"),
                PromotionDiscount = row.GetValue<Decimal>("PromotionDiscount"),
                Quantity = row.GetValue<Decimal>("quantity"),
                ScanBarcode = row.GetValue<string>("scanBarcode"),
                SellPriceWithoutTax = row.GetValue<Decimal>("sellPriceWithoutTax"),
                SellPrice = row.GetValue<Decimal>("sellPrice"),
                SubTotal = row.GetValue<Decimal>("subTotal"),
                SystemPrice = row.GetValue<Decimal>("systemPrice"),
                TaxFee = row.GetValue<Decimal>("taxFee"),
                TotalProfit = row.GetValue<Decimal>("totalProfit"),
                Uid = row.GetValue<Int64>("uid"),
                UserId = row.GetValue<Int32>("userId"),
                DiscountDetails = row.GetValue<string>("discountDetails"),
                Remark = row.GetValue<string>("remark"),
                ProductAttributeSubtotal = row.GetValue<Decimal?>("additionalPrice"),
                DiscountedProductAttributeSubtotal = row.GetValue<Decimal?>("dsiscountedAdditionalPrice"),
                PromotionalPrice = row.GetValue<Decimal>("promotionalPrice"),
            };
        }
    }
}
