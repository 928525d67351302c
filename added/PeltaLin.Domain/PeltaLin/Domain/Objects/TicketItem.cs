/*
 * Holds one sold line of a ticket and turns it into the parameter set of the ticketItem insert.
 * ConvertToParameter passes scalar properties through unchanged and serializes lists and nested
 * objects to JSON with the Json helper. It writes DishesStatus as a number and chooses between the
 * discount details and the plain DiscountTypes text for the single discountTypes column. Parameter
 * names sometimes differ from property names in case (UId as @uId, Package as @Package), and it is
 * the parameter name that must match the insert's placeholders.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One sold line of a ticket (row of the ticketItem table). The list and object properties are
    /// stored as JSON text columns.
    /// </summary>
    [Serializable]
    public partial class TicketItem
    {
        public long UId { get; set; }
        public long UserId { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public decimal BuyPrice { get; set; }
        public decimal SellPrice { get; set; }
        public decimal RealPrice { get; set; }
        public decimal? CustomerPrice { get; set; }
        public decimal Quantity { get; set; }
        public decimal Discount { get; set; }
        public DateTime Datetime { get; set; }
        public decimal CustomerDiscount { get; set; }
        public int IsCustomerDiscount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalProfit { get; set; }
        public long TicketUId { get; set; }
        public long ProductUId { get; set; }
        public List<SaleGuider> saleGuiderList { get; set; }
        public long PromotionRuleUId { get; set; }
        public string ProductAttribute { get; set; }
        public string Remark { get; set; }
        public int IsRefund { get; set; }
        public long GroupUId { get; set; }
        public long CustomerPassProductCost { get; set; }
        public decimal PassProductUseTime { get; set; }
        public decimal? SellPriceWithoutTax { get; set; }
        public decimal? TaxFee { get; set; }
        public string PackageUid { get; set; }
        /// <summary>
        /// Json serializes this sequence as a JSON array, so it is enumerated when
        /// ConvertToParameter runs.
        /// </summary>
        public IEnumerable<MatchSceneMarketingRule> MatchSceneMarketingRules { get; set; }
        public string batchNO { get; set; }
        public List<ProductBatchCost> batchCosts { get; set; }
        public TicketNextConsumptionReminder ticketItemNextConsumptionReminder { get; set; }
        public long OrderItemId { get; set; }
        public bool IsPetDiagnosisOrderItem { get; set; }
        public string productSn { get; set; }
        /// <summary>
        /// DepositQuantity is not among the parameters ConvertToParameter builds, so the insert
        /// does not store it.
        /// </summary>
        public decimal DepositQuantity { get; set; }
        public decimal buyPassProductAvailableTimes { get; set; }
        public int IsNewlyProduct { get; set; }
        public int? DiningMode { get; set; }
        public decimal? TotalOriginalMoney { get; set; }
        public List<string> traceabilityCodes { get; set; }
        public string GiveReason { get; set; }
        public long? CashierUid { get; set; }
        public long? ProductOrderItemTakeawaySubItemId { get; set; }
        /// <summary>
        /// ConvertToParameter writes this as its underlying integer value, not its name.
        /// </summary>
        public DishesStatus DishesStatus { get; set; }
        public long BelongHangOrderItemUId { get; set; }
        public ChangePriceLog ChangePriceLog { get; set; }
        public TicketItemStandardPackage StandardPackage { get; set; }
        public TicketItemPackage Package { get; set; }
        /// <summary>
        /// SdkProduct is likewise not written by ConvertToParameter; it exists only on the object.
        /// </summary>
        public Product SdkProduct { get; set; }

        /// <summary>
        /// Plain discount type text, kept when the discountTypes column holds no discount details.
        /// </summary>
        public string DiscountTypes { get; set; }
        /// <summary>
        /// When this list has entries it takes precedence: ConvertToParameter stores it as JSON in
        /// the discountTypes column, and DiscountTypes is not stored.
        /// </summary>
        public List<TicketItemDiscountDetail> discountDetails { get; set; }
        public Pocket PocketDetail { get; set; }
        public AuxiliaryUnitQuantity auxiliaryUnitQuantity { get; set; }
        /// <summary>
        /// Stored as a JSON array through the Json helper; for example, two serial numbers become
        /// ["A1","A2"].
        /// </summary>
        public List<string> tagWeighLogSns { get; set; }
        public TicketItemRelateRealProduct RealProduct { get; set; }
        public List<string> rfidCardEpcs { get; set; }
        public SelfServiceOrderExtData selfServiceOrderExtData { get; set; }
        public string ProductPacking { get; set; }
        public string CartId { get; set; }
        public decimal TakeAwayNum { get; set; }
        public decimal? NonCouponDiscountMoney { get; set; }

        /// <summary>
        /// A null value becomes DBNull, so the column gets SQL NULL, whereas SerializeObject(null)
        /// would store the text null. An empty list is not null and is stored as []. Values are
        /// serialized with the default Newtonsoft settings, not JsonHelper.Settings.
        /// </summary>
        private static object Json(object value)
        {
            return value == null ? (object)DBNull.Value : JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// The parameters of the ticketItem insert, one per column. discountTypes holds the
        /// discount details as JSON when there are any, else the plain DiscountTypes text.
        /// </summary>
        public SQLiteParameter[] ConvertToParameter()
        {
            // For example, two discount details become a JSON array of two objects. A null or
            // empty list falls back to the DiscountTypes text, which may itself be null.
            object discountTypes = discountDetails != null && discountDetails.Count > 0
                ? JsonConvert.SerializeObject(discountDetails)
                : (object)DiscountTypes;
            // Each parameter name here must match a placeholder in the ticketItem insert command
            // these parameters are bound to.
            return new[]
            {
                new SQLiteParameter("@uId", UId),
                new SQLiteParameter("@userId", UserId),
                new SQLiteParameter("@name", Name),
                new SQLiteParameter("@barcode", Barcode),
                new SQLiteParameter("@buyPrice", BuyPrice),
                new SQLiteParameter("@sellPrice", SellPrice),
                new SQLiteParameter("@realPrice", RealPrice),
                new SQLiteParameter("@customerPrice", CustomerPrice),
                new SQLiteParameter("@quantity", Quantity),
                new SQLiteParameter("@discount", Discount),
                new SQLiteParameter("@datetime", Datetime),
                new SQLiteParameter("@customerDiscount", CustomerDiscount),
                new SQLiteParameter("@isCustomerDiscount", IsCustomerDiscount),
                new SQLiteParameter("@totalAmount", TotalAmount),
                new SQLiteParameter("@totalProfit", TotalProfit),
                new SQLiteParameter("@ticketUId", TicketUId),
                new SQLiteParameter("@productUId", ProductUId),
                new SQLiteParameter("@promotionRuleUId", PromotionRuleUId),
                new SQLiteParameter("@productAttribute", ProductAttribute),
                new SQLiteParameter("@remark", Remark),
                new SQLiteParameter("@isRefund", IsRefund),
                new SQLiteParameter("@groupUId", GroupUId),
                new SQLiteParameter("@customerPassProductCost", CustomerPassProductCost),
                new SQLiteParameter("@passProductUseTime", PassProductUseTime),
                new SQLiteParameter("@discountTypes", discountTypes),
                new SQLiteParameter("@sellPriceWithoutTax", SellPriceWithoutTax),
                new SQLiteParameter("@taxFee", TaxFee),
                new SQLiteParameter("@packageUid", PackageUid),
                new SQLiteParameter("@batchNO", batchNO),
                new SQLiteParameter("@saleGuiderList", Json(saleGuiderList)),
                new SQLiteParameter("@batchCosts", Json(batchCosts)),
                new SQLiteParameter("@MatchSceneMarketingRules", Json(MatchSceneMarketingRules)),
                new SQLiteParameter("@Package", Json(Package)),
                new SQLiteParameter("@ticketItemNextConsumptionReminder", Json(ticketItemNextConsumptionReminder)),
                new SQLiteParameter("@orderItemId", OrderItemId),
                new SQLiteParameter("@IsPetDiagnosisOrderItem", IsPetDiagnosisOrderItem),
                new SQLiteParameter("@productSn", productSn),
                new SQLiteParameter("@buyPassProductAvailableTimes", buyPassProductAvailableTimes),
                new SQLiteParameter("@isNewlyProduct", IsNewlyProduct),
                new SQLiteParameter("@productPacking", ProductPacking),
                new SQLiteParameter("@totalOriginalMoney", TotalOriginalMoney),
                new SQLiteParameter("@diningMode", DiningMode),
                new SQLiteParameter("@traceabilityCodes", Json(traceabilityCodes)),
                new SQLiteParameter("@cartId", CartId),
                new SQLiteParameter("@pocketDetail", Json(PocketDetail)),
                new SQLiteParameter("@auxiliaryUnitQuantity", Json(auxiliaryUnitQuantity)),
                new SQLiteParameter("@takeAwayNum", TakeAwayNum),
                new SQLiteParameter("@tagWeighLogSns", Json(tagWeighLogSns)),
                new SQLiteParameter("@nonCouponDiscountMoney", NonCouponDiscountMoney),
                new SQLiteParameter("@realProduct", Json(RealProduct)),
                new SQLiteParameter("@rfidCardEpcs", Json(rfidCardEpcs)),
                new SQLiteParameter("@giveReason", GiveReason),
                new SQLiteParameter("@selfServiceOrderExtData", Json(selfServiceOrderExtData)),
                new SQLiteParameter("@standardPackage", Json(StandardPackage)),
                new SQLiteParameter("@cashierUid", CashierUid),
                new SQLiteParameter("@changePriceLog", Json(ChangePriceLog)),
                new SQLiteParameter("@productOrderItemTakeawaySubItemId", ProductOrderItemTakeawaySubItemId),
                new SQLiteParameter("@dishesStatus", (int)DishesStatus),
                new SQLiteParameter("@belongHangOrderItemUId", BelongHangOrderItemUId),
            };
        }
    }
}
