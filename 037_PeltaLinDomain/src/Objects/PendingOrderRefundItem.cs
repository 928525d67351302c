/*
 * Represents one refunded line of a pending order, mapped from a database row, and turns its
 * product attributes into a short display tag. Create reads scalar columns through GetValue and
 * deserializes the JSON column "productAttributes" through GetJsonValue, with null as the
 * fallback. GetTag walks those attributes in order to build a slash-separated label of names,
 * prices and quantities, and GetTagAndRemark appends Remark to that label. GetTag accepts a null
 * or empty attribute list, so both tag methods work on a record whose row held no attributes,
 * returning "" plus any remark.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.Domain.Objects
{
    public class PendingOrderRefundItem
    {
        public Int64 Uid { get; set; }
        public Int32 UserId { get; set; }
        /// <summary>
        /// 挂单订单UID
        /// </summary>
        public Int64 PendingOrderUid { get; set; }
        /// <summary>
        /// 挂单货品UID
        /// </summary>
        public Int64 PendingOrderItemUid { get; set; }
        /// <summary>
        /// 货品UID
        /// </summary>
        public Int64 ProductUid { get; set; }
        /// <summary>
        /// 货品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 退款数量
        /// </summary>
        public decimal RefundQuantity { get; set; }
        /// <summary>
        /// 退款时间
        /// </summary>
        public DateTime RefundTime { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }
        /// <summary>
        /// 购入价
        /// </summary>
        public decimal BuyPrice { get; set; }
        /// <summary>
        /// 最终售价
        /// </summary>
        public decimal SellPrice { get; set; }
        /// <summary>
        /// 系统售价
        /// </summary>
        public decimal SystemPrice { get; set; }
        /// <summary>
        /// 客户减免价格
        /// </summary>
        public decimal CustomerPrice { get; set; }
        /// <summary>
        /// 客户减免折扣
        /// </summary>
        public decimal CustomerDiscount { get; set; }
        /// <summary>
        /// 商品属性
        /// </summary>
        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// 组合促销活动批次号
        /// </summary>
        public string PromotionComboGroupBatchNo { get; set; }
        /// <summary>
        /// 组合销活动UID
        /// </summary>
        public Int64 PromotionComboGroupUid { get; set; }
        /// <summary>
        /// 组合销活动促销规则Uid
        /// </summary>
        public Int64 PromotionComboGroupRuleUid { get; set; }
        /// <summary>
        /// 组合促销活动名称
        /// </summary>
        public string PromotionComboGroupName { get; set; }
        /// <summary>
        /// 组合促销活动系统价
        /// </summary>
        public decimal PromotionComboGroupSystemPrice { get; set; }
        /// <summary>
        /// 组合促销活动原价
        /// </summary>
        public decimal PromotionComboGroupSellPrice { get; set; }
        /// <summary>
        /// 组合促销活动数量
        /// </summary>
        public decimal PromotionComboGroupQuantity { get; set; }
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long CashierUid { get; set; }
        public string UpdatedBy { get; set; }

        /// <summary>
        /// 提取下单选项列表中的描述信息
        /// </summary>
        /// <returns></returns>
        public string GetTag()
        {
            // Threshold for showing quantity: an attribute gets an "x" plus quantity suffix only
            // when its quantity is above 1. A quantity of 1 or less shows the name alone.
            var opNumIf = 1;
            var tag = "";
            if (ProductAttributes != null && ProductAttributes.Any())
            {
                // Price text appended after the name of a priced attribute.
                var stAfter = string.Empty;
                foreach (var pa in ProductAttributes)
                {
                    // An empty value or the literal "0" marks an attribute with no price, so only
                    // the name and quantity are written. For example, name "Ice" with quantity 2
                    // gives "Icex2/".
                    if (string.IsNullOrEmpty(pa.attributeValue) || pa.attributeValue == "0")
                    {
                        tag += pa.attributeName + (pa.quantity > opNumIf ? "x" + pa.quantity : "") + "/";
                    }
                    else
                    {
                        // When discountPrice is set it takes precedence over the numeric
                        // attributeValue; otherwise the value is parsed as a decimal. Both are
                        // formatted with "¥0.##" passed through Localize. With that format
                        // unchanged, 3.50 prints as ¥3.5 and 3 as ¥3.
                        if (pa.discountPrice.HasValue == false && decimal.TryParse(pa.attributeValue, out decimal attrPrice))
                        {
                            stAfter = $"{attrPrice.ToString("¥0.##".Localize())}";
                        }
                        else if (pa.discountPrice.HasValue)
                        {
                            stAfter = $"{pa.discountPrice.Value.ToString("¥0.##".Localize())}";
                        }
                        // Appends name, price text and optional quantity. For example, name
                        // "Size", value "5" and quantity 1 give "Size¥5/"; after an earlier
                        // "Icex2/" the running tag becomes "Icex2/Size¥5/".
                        tag = $"{tag}{pa.attributeName}{stAfter}{(pa.quantity > opNumIf ? "x" + pa.quantity : "")}/";
                    }
                }
            }
            // Drops the single trailing separator, so "Icex2/Size¥5/" is returned as
            // "Icex2/Size¥5". A list with no attributes returns "".
            if (!string.IsNullOrEmpty(tag) && tag.EndsWith("/"))
                tag = tag.Substring(0, tag.Length - 1);
            return tag;
        }
        /// <summary>
        /// 获取商品的备注+下单选项
        /// </summary>
        /// <returns></returns>
        public string GetTagAndRemark()
        {
            // Remark is joined with no separator, so tag "Icex2" and remark "warm" give
            // "Icex2warm". A null Remark adds nothing, because string concatenation treats null as
            // empty.
            var tag = GetTag();
            tag += this.Remark;
            return tag;
        }


        /// <summary>
        /// The cast on the null fallback fixes the type that GetJsonValue deserializes to. Numeric
        /// columns use 0, 0L or 0m fallbacks, while string and date columns are read with no
        /// fallback.
        /// </summary>
        public static PendingOrderRefundItem Create(DataRow row)
        {
            var info = new PendingOrderRefundItem()
            {
                Uid = row.GetValue("uid", 0L),
                UserId = row.GetValue("userId", 0),
                PendingOrderUid = row.GetValue("pendingOrderUid", 0L),
                PendingOrderItemUid = row.GetValue("pendingOrderItemUid", 0L),
                ProductUid = row.GetValue("productUid", 0L),
                ProductName = row.GetValue<string>("productName"),
                RefundQuantity = row.GetValue("refundQuantity", 0m),
                RefundTime = row.GetValue<DateTime>("refundTime"),
                CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                UpdatedDateTime = row.GetValue<DateTime>("updatedDateTime"),
                Barcode = row.GetValue<string>("barcode"),
                BuyPrice = row.GetValue("buyPrice", 0m),
                SellPrice = row.GetValue("sellPrice", 0m),
                SystemPrice = row.GetValue("systemPrice", 0m),
                CustomerDiscount = row.GetValue("customerDiscount", 0m),
                CustomerPrice = row.GetValue("customerPrice", 0m),
                ProductAttributes = row.GetJsonValue("productAttributes", (IEnumerable<ProductAttribute>)null),
                Remark = row.GetValue<string>("remark"),
                PromotionComboGroupBatchNo = row.GetValue<string>("promotionComboGroupBatchNo"),
                PromotionComboGroupName = row.GetValue<string>("promotionComboGroupName"),
                PromotionComboGroupQuantity = row.GetValue("promotionComboGroupQuantity", 0m),
                PromotionComboGroupRuleUid = row.GetValue("promotionComboGroupRuleUid", 0L),
                PromotionComboGroupSellPrice = row.GetValue("promotionComboGroupSellPrice", 0m),
                PromotionComboGroupSystemPrice = row.GetValue("promotionComboGroupSystemPrice", 0m),
                PromotionComboGroupUid = row.GetValue("promotionComboGroupUid", 0L),
                CashierUid = row.GetValue("cashierUid", 0L),
                UpdatedBy = row.GetValue<string>("updatedBy")
            };
            return info;
        }
    }
}
