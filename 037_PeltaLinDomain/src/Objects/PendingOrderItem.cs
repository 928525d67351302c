/*
 * Models one line of a pending order as a mutable record. It carries pricing, quantity,
 * promotion-combo, coupon, hotpot and kitchen-state values, plus JSON-held attributes, batch and
 * additional info. Create builds an instance from a DataRow, reading columns by name and
 * deserializing the productAttributes, OrderBatch and additionalInfo columns from JSON. The
 * attribute helpers read ProductAttributes to build display text and an attribute amount scaled by
 * Quantity. The IInventoryCostItem methods give cost settlement the batch number, product uid and
 * sale quantity, and let it overwrite Quantity. The small classes at the end describe the shape of
 * the additional-info JSON.
 */
using Newtonsoft.Json;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public partial class PendingOrderItem : IInventoryCostItem
    {
        #region Fields

        public long Id { get; set; }

        public long Uid { get; set; }

        public int UserId { get; set; }

        public long PendingOrderUid { get; set; }

        public long ProductUid { get; set; }

        public bool IsNullCodeProduct { get; set; }

        public decimal BuyPrice { get; set; }

        public decimal SellPrice { get; set; }

        public decimal SystemPrice { get; set; }

        public decimal CustomerPrice { get; set; }

        public decimal CustomerDiscount { get; set; }

        public decimal ManualDiscount { get; set; }

        /// <summary>
        /// Nullable, so a line can carry no manual price at all, unlike ManualDiscount, which is a
        /// plain decimal; Create reads it with GetNullableValue.
        /// </summary>
        public decimal? ManualPrice { get; set; }

        public decimal? ManualAmount { get; set; }

        public decimal PromotionDiscount { get; set; }

        public decimal PromotionalPrice { get; set; }

        public decimal? ProductAttributeSubtotal { get; set; }

        public decimal? DiscountedProductAttributeSubtotal { get; set; }

        /// <summary>
        /// Serves as the sale quantity for cost settlement and multiplies every attribute value in
        /// GetProductAttributeOriginalTotalAmount; besides its setter, only
        /// SetQuantityWithSaleInventory changes it.
        /// </summary>
        public decimal Quantity { get; set; }

        public decimal SellPriceWithoutTax { get; set; }

        public decimal TaxFee { get; set; }

        public string PromotionComboGroupBatchNo { get; set; }

        public long PromotionComboGroupUid { get; set; }

        public decimal PromotionComboGroupQuantity { get; set; }

        /// <summary>
        /// Create does not read this value, so it stays 0 on an item loaded from a row.
        /// </summary>
        public decimal PromotionComboGroupHistoryQuantity { get; set; }

        public string PromotionComboGroupName { get; set; }

        public decimal PromotionComboGroupSystemPrice { get; set; }

        public decimal PromotionComboGroupSellPrice { get; set; }

        public long PromotionComboGroupRuleUid { get; set; }

        public string StandardPackage { get; set; }

        /// <summary>
        /// Whether the line is packed (taken away) rather than eaten in.
        /// </summary>
        public bool IsPacked { get; set; }

        /// <summary>
        /// 是否打包盒
        /// </summary>
        public bool IsPackBox { get; set; }

        public long CustomerPassProductUid { get; set; }

        public decimal PassProductUseTime { get; set; }

        public string ProductName { get; set; }

        public string Barcode { get; set; }

        // 扫码传进来的条码
        public string ScanBarcode{ get; set; }

        public decimal TotalProfit { get; set; }

        public decimal SubTotal { get; set; }
        public string GiveReason { get; set; }

        /// <summary>
        /// GetInventoryBatchNo returns this uid as decimal text, e.g. 5012 becomes "5012" and an
        /// unset uid gives "0".
        /// </summary>
        public long OrderBatchUid { get; set; }

        /// <summary>
        /// Deserialized from its own JSON column, separately from OrderBatchUid; nothing here keeps
        /// the two in step.
        /// </summary>
        public OrderBatch OrderBatch { get; set; }

        /// <summary>
        /// May be null; each helper below checks for null and for an empty sequence before
        /// iterating.
        /// </summary>
        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }
        public string Guiders { get; set; }

        public DishesStatus DishesStatus { get; set; }

        public QualityCheckStatus QualityCheckStatus { get; set; }
        
        public DateTime CreatedDateTime { get; set; }

        public DateTime UpdatedDateTime { get; set; }

        public string DiscountDetails { get; set; }

        // 备注
        public string Remark { get; set; }

        // 等待称重数量
        public int? IsWaitWeigh { get; set; }

        // 三方优惠券uid
        public long ThirdCouponInfoUid { get; set; }

        public bool Del { get; set; }

        // 是否需要开锅底，从菜单或套餐中带过来
        public bool? IsHotpotBaseProduct { get; set; }

        public string HotpotType { get; set; }

        // 每个商品扫描的产品历史成本使用数量合计，用于计算价格计算，历史成本完成计算
        public decimal? HistoryQuantity { get; set; }

        public decimal? AuxiliaryQuantity { get; set; }

        public long AuxiliaryProductUnitUid { get; set; }

        public PendingOrderItemAdditionalInfo AdditionalInfo { get; set; }

        /// <summary>
        /// Create does not fill this list, nor HistoryQuantity, IsPacked or IsPackBox, so after
        /// loading from a row they keep their defaults of null, null, false and false.
        /// </summary>
        public List<LorroDorInfo> LorroDorInfos { get; set; }

        /// <summary>
        /// 商品显示的顺序：10x支 显示在前面， 10元商品显示在10x支之后
        /// </summary>
        public int DisplayOrder
        {
            // Returns 0 for ordinary products and 100 or 101 for the two fixed product uids. An
            // ascending sort therefore puts those two after everything else, with 100 before 101.
            get
            {
                var result = 0;

                if (this.ProductUid == 999912388869479999) result = 100;

                if (this.ProductUid == 88881238886947888) result = 101;

                return result;

            }
        }

        /// <summary>
        /// Appends each attribute name, adding "x" and the quantity when it is above 1, then a
        /// slash, and finally appends Remark. For example, Spicy with quantity 1 and Egg with
        /// quantity 2, with remark "no onion", give "Spicy/Eggx2/no onion".
        /// </summary>
        public string GetTagAndRemark()
        {
            var remark = "";

            if (ProductAttributes != null && ProductAttributes.Any())
            {
                if (ProductAttributes != null)
                {
                    string discount = string.Empty;
                    foreach (var productAttribute in ProductAttributes)
                    {
                        var attributeName = productAttribute.attributeName + (productAttribute.quantity > 1 ? "x" + productAttribute.quantity : "") + "/";
                        // An attribute with no value or the value "0" is appended straight away
                        // and skips the price formatting below.
                        if (String.IsNullOrEmpty(productAttribute.attributeValue) || productAttribute.attributeValue == "0")
                        {
                            remark += attributeName;
                            continue;
                        }
                        decimal dcmAttributeValue;

                        // A parsable attributeValue is formatted only when no discountPrice is
                        // set; otherwise discountPrice is used. Both use the localized money
                        // pattern.
                        if (!productAttribute.discountPrice.HasValue && decimal.TryParse(productAttribute.attributeValue, out dcmAttributeValue))
                        {
                            discount = dcmAttributeValue.ToString("¥0.##".Localize());
                        }
                        else if (productAttribute.discountPrice.HasValue)
                        {
                            discount = productAttribute.discountPrice.Value.ToString("¥0.##".Localize());
                        }

                        remark += attributeName;
                    }
                }
            }

            // Remark is appended even when there are no attributes; a null Remark adds nothing,
            // because C# string concatenation treats null as empty.
            remark += Remark;

            return remark;
        }

        /// <summary>
        /// Joins attribute names with commas, adding "x" and the quantity above 1, with no trailing
        /// separator and no remark. For example, Spicy and Egg x2 give "Spicy,Eggx2"; with no
        /// attributes the result is an empty string.
        /// </summary>
        public string GetProductAttributeName()
        {
            string comma = "";
            if (this.ProductAttributes != null && this.ProductAttributes.Any())
            {
                comma = string.Join(",", ProductAttributes
                    .Select(t => t.attributeName + (t.quantity > 1 ? "x" + t.quantity : ""))
                    .ToArray());
            }
            return comma;

        }

        /// <summary>
        /// Sums value × attribute quantity (1 when that is null) × line Quantity over attributes
        /// whose attributeValue parses as a decimal. For example, values 3 and 2 with quantities 1
        /// and 2 on a line of Quantity 2 give (3×1 + 2×2)×2 = 14. Unparsable or null values add
        /// nothing.
        /// </summary>
        public decimal GetProductAttributeOriginalTotalAmount()
        {
            decimal result = 0;
            if (this.ProductAttributes != null && this.ProductAttributes.Any())
            {
                foreach (var attr in ProductAttributes)
                {
                    decimal attrvalue = 0;
                    if (decimal.TryParse(attr.attributeValue, out attrvalue))
                    {
                        result = result + attrvalue * (attr.quantity ?? 1) * this.Quantity;
                    }
                }
            }
            return result;
        }

        #endregion


        #region DataBase Method
        /// <summary>
        /// Maps one database row to an item, matching column names exactly as written, including
        /// mixed-case ones such as PromotionDiscount and OrderBatch. JSON columns go through
        /// GetJsonValue, while additionalInfo is handled separately below.
        /// </summary>
        public static PendingOrderItem Create(DataRow row)
        {
            var domain = new PendingOrderItem
            {
                Id = row.GetValue("id", 0L),
                Barcode = row.GetValue<string>("barcode"),
                BuyPrice = row.GetValue<decimal>("buyPrice"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                CustomerDiscount = row.GetValue<decimal>("customerDiscount"),
                CustomerPrice = row.GetValue<decimal>("customerPrice"),
                DishesStatus = row.GetValue<DishesStatus>("dishesStatus", DishesStatus.Normal),
                QualityCheckStatus = row.GetValue<QualityCheckStatus>("qualityCheckStatus", QualityCheckStatus.NotCheck),
                GiveReason = row.GetValue<string>("giveReason") ,
                Guiders = row.GetValue<string>("guiders"),
                IsNullCodeProduct = row.GetValue<bool>("isNullCodeProduct"),
                ManualDiscount = row.GetValue<decimal>("manualDiscount"),
                ManualPrice = row.GetNullableValue<decimal>("manualPrice"),
                ManualAmount = row.GetNullableValue<decimal>("manualAmount"),

                OrderBatch = row.GetJsonValue<OrderBatch>("OrderBatch"),
                OrderBatchUid = row.GetValue("orderBatchUid", 0L),
                PendingOrderUid = row.GetValue("pendingOrderUid", 0L),
                ProductAttributes = row.GetJsonValue<IEnumerable<ProductAttribute>>("productAttributes"),
                ProductName = row.GetValue<string>("productName"),
                ProductUid = row.GetValue("productUid", 0L),
                PromotionComboGroupBatchNo = row.GetValue<string>("promotionComboGroupBatchNo"),
                PromotionComboGroupName = row.GetValue<string>("promotionComboGroupName"),
                PromotionComboGroupQuantity = row.GetValue<decimal>("promotionComboGroupQuantity"),
                PromotionComboGroupRuleUid = row.GetValue<long>("promotionComboGroupRuleUid"),
                PromotionComboGroupSellPrice = row.GetValue<decimal>("promotionComboGroupSellPrice"),
                PromotionComboGroupSystemPrice = row.GetValue<decimal>("promotionComboGroupSystemPrice"),
                PromotionComboGroupUid = row.GetValue<long>("promotionComboGroupUid"),
                StandardPackage = row.GetValue<string>("standardPackage"),
                PromotionDiscount = row.GetValue<decimal>("PromotionDiscount"),
                Quantity = row.GetValue<decimal>("quantity"),
                SellPrice = row.GetValue<decimal>("sellPrice"),
                ScanBarcode = row.GetValue<string>("scanBarcode"),
                SellPriceWithoutTax = row.GetValue<decimal>("sellPriceWithoutTax"),
                SubTotal = row.GetValue<decimal>("subTotal"),
                SystemPrice = row.GetValue<decimal>("systemPrice"),
                TaxFee = row.GetValue<decimal>("taxFee"),
                TotalProfit = row.GetValue<decimal>("totalProfit"),

                Uid = row.GetValue<long>("uid"),
                UserId = row.GetValue("userId", 0),
                DiscountDetails = row.GetValue<string>("discountDetails"),
                Remark = row.GetValue<string>("remark"),
                ProductAttributeSubtotal = row.GetValue<decimal?>("productAttributeSubtotal"),
                DiscountedProductAttributeSubtotal = row.GetValue<decimal?>("dsiscountedAdditionalPrice"),
                PromotionalPrice = row.GetValue<decimal>("promotionalPrice"),
                Del = row.GetValue<bool>("del"),
                IsWaitWeigh = row.GetValue<int>("isWaitWeigh"),
                ThirdCouponInfoUid = row.GetValue<long>("thirdCouponInfoUid"),
                               
                IsHotpotBaseProduct = row.GetValue<bool?>("isHotpotBaseProduct"),
                HotpotType = row.GetValue<string>("hotpotType"),

                CustomerPassProductUid = row.GetValue<long>("customerPassProductUid"),
                PassProductUseTime = row.GetValue<decimal>("passProductUseTime"),

                AuxiliaryQuantity = row.GetValue<decimal?>("auxiliaryQuantity"),

                AuxiliaryProductUnitUid = row.GetValue<long>("auxiliaryProductUnitUid")

            };
            // AdditionalInfo is left null when this column is null or empty, so callers must
            // null-check it before reading flags such as IsKitchenPrint.
            var additionInfoJson = row.GetValue<string>("additionalInfo");
            if (!string.IsNullOrEmpty(additionInfoJson))
            {
                domain.AdditionalInfo = JsonHelper.ToObject<PendingOrderItemAdditionalInfo>(additionInfoJson);
            }
            return domain;
        }
        #endregion

        #region 结算成本时用到的方法

        /// <summary>
        /// Cost settlement identifies inventory batches by text, so the numeric batch uid is
        /// converted to a string here.
        /// </summary>
        public string GetInventoryBatchNo()
        {
            return this.OrderBatchUid.ToString();
        }

        public long GetProductUid()
        {
            return this.ProductUid;
        }

        public decimal GetSaleQuantity()
        {
            return this.Quantity;
        }

        /// <summary>
        /// A line sold without a barcode is parked with product uid 0 (and sold as 9998).
        /// </summary>
        public bool IsNullBarcodeProduct()
        {
            // Tests only ProductUid; IsNullCodeProduct is a separate stored flag that this method
            // does not read.
            return this.ProductUid == 0 || this.ProductUid == 9998;
        }

        /// <summary>
        /// Takes the quantity the sale inventory allows; a negative quantity is refused.
        /// </summary>
        public bool SetQuantityWithSaleInventory(decimal qty)
        {
            // Zero is accepted. On refusal Quantity keeps its old value, and the false result is
            // the caller's only signal.
            if (qty < 0)
            {
                return false;
            }
            this.Quantity = qty;
            return true;
        }
        #endregion

    }

    /// <summary>
    /// Ties a quantity to a table status, a pending order and an order item by their uids;
    /// PendingOrderItem holds a list of these in LorroDorInfos.
    /// </summary>
    public class LorroDorInfo
    {
        public long TableStatusUid { get; set; }

        public long PendingOrderUid { get; set; }

        public long PendingOrderItemUid { get; set; }

        public decimal Quantity { get; set; }
    }

    /// <summary>
    /// 订单产品接口返回的数据
    /// </summary>
    public class PendingOrderItemAdditionalInfo
    {
        // 是否打印后厨
        public bool IsKitchenPrint { get; set; } = true;

        // 是否开台产品
        public bool IsOpenTableProduct { get; set; }

        // 是否是延迟出单
        public bool IsDelayedPrint { get; set; }

        /// <summary>
        /// Nested objects here stay null when the JSON omits them. IsKitchenPrint, by contrast,
        /// starts as true, so additional-info JSON without that flag still reads as kitchen-print
        /// enabled.
        /// </summary>
        public TemporaryProductDetail TemporaryProductDetail { get; set; }

        public UseCouponInfo UseCouponInfo { get; set; }

        public PackageReplaceItemInfo PackageReplaceItemInfo { get; set; }

        /// <summary>
        /// 是否禁止折扣操作 
        /// </summary>
        public bool DisableDiscount { get; set; }
    }

    public class TemporaryProductDetail
    {
        public string Product { get; set; }

        public IEnumerable<long> PrinterUids { get; set; }

    }

    public partial class UseCouponInfo
    {
        /// <summary>
        /// Typed as object, so the deserialized coupon payload keeps whatever shape the JSON had,
        /// and callers must inspect its runtime type.
        /// </summary>
        public object UseThirdCoupon { get; set; }

        public object PackageUseThirdCoupon { get; set; }

        /// <summary>
        /// Set when the line's coupon was consumed as part of a scanned coupon batch
        /// (CouponConsume.StampBatch): the batch uid, the coupon type and the codes of the batch.
        /// </summary>
        public bool IsScanCouponItem { get; set; }

        public long CouponBatchUid { get; set; }

        public CouponConsumeType CouponType { get; set; }

        public List<string> CouponCodes { get; set; }
    }

    /// <summary>
    /// 套餐替换子项信息
    /// </summary>
    public class PackageReplaceItemInfo
    {
        /// <summary>
        /// Both uids are plain longs, so they read as 0 when the JSON leaves them out.
        /// </summary>
        public long SourceProductUid { get; set; }

        public long ReplaceProductUid { get; set; }
    }
}
