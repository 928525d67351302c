/*
 * Holds the data for a printed discount-recommendation slip: the order's original total, a
 * category breakdown with nested products, and a list of candidate promotions. Properties tagged
 * with TemplateField or TemplateList expose values to the print template under the given labels,
 * and tagged methods produce formatted text for their labels. Amounts are truncated, not rounded.
 * Category and product totals keep three decimals in the fast-food industry version and two
 * otherwise, while promotion amounts always keep two.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.Printer.Template
{
    using Printer = PeltaLin.POSExternalDeviceServiceFramework.Printer;

    internal partial class DiscountRecommendedTemplate : PosTouch.P.BaseTemp
    {
        /// <summary>
        /// Exposed as the raw decimal, so unlike the other amounts it is not truncated here.
        /// </summary>
        [Printer.TemplateAnalyzer.TemplateField("订单原价")]
        public decimal OriginalTotalAmount { get; set; }

        [Printer.TemplateAnalyzer.TemplateList()]
        public List<DiscountRecommendedCategory> DiscountRecommendedCategoryItems { get; set; }

        [Printer.TemplateAnalyzer.TemplateList("优惠信息")]
        public List<DiscountRecommendedPromotion> DiscountRecommendedPromotionItems { get; set; }

        [Printer.TemplateAnalyzer.TemplateList("商品信息")]
        public List<DiscountRecommendedProduct> DiscountRecommendedProductItems { get; set; }
    }

    /// <summary>
    /// One category row of the slip, with its products nested as a list under it.
    /// </summary>
    internal class DiscountRecommendedCategory
    {
        [Printer.TemplateAnalyzer.TemplateField("商品分类")]
        public string CategoryName { get; set; }

        /// <summary>
        /// Has no template attribute; it reaches the slip only as FormatTotalAmount's text.
        /// </summary>
        public decimal CategoryTotalAmount { get; set; }

        [Printer.TemplateAnalyzer.TemplateList()]
        public List<DiscountRecommendedProduct> DiscountRecommendedProductItems { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("原价")]
        public string FormatTotalAmount()
        {
            // Truncation drops extra digits toward zero: 12.3456 prints as 12.345 for fast food
            // and 12.34 otherwise, and -1.239 becomes -1.23, not -1.24.
            if (PosClientContext.IndustryVersion == IndustryVersion.FastFood)
                return (Math.Truncate(this.CategoryTotalAmount * 1000) / 1000).ToString();
            return (Math.Truncate(this.CategoryTotalAmount * 100) / 100).ToString();
        }
    }

    internal class DiscountRecommendedProduct
    {
        [Printer.TemplateAnalyzer.TemplateField("商品名称")]
        public string ProductName { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("数量")]
        public decimal Qty { get; set; }

        public decimal TotalAmount { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("小计")]
        public string FormatTotalAmount()
        {
            // Uses the same truncation rule as the category total, applied to this product's line
            // total.
            if (PosClientContext.IndustryVersion == IndustryVersion.FastFood)
                return (Math.Truncate(this.TotalAmount * 1000) / 1000).ToString();
            return (Math.Truncate(this.TotalAmount * 100) / 100).ToString();
        }
    }

    /// <summary>
    /// One candidate promotion: the amount that qualifies, the discount, the resulting payment, and
    /// whether it is the best deal.
    /// </summary>
    internal class DiscountRecommendedPromotion
    {
        [Printer.TemplateAnalyzer.TemplateField("优惠名称")]
        public string PromotionName { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("优惠券数量")]
        public int CouponCount { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal PaymentAmount { get; set; }

        public decimal AttendTotalAmount { get; set; }

        public bool IsMostDiscount { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("可参与优惠的订单金额")]
        public string FormatDiscountAmount()
        {
            // Prints AttendTotalAmount, not DiscountAmount, under the qualifying-order-amount
            // label, truncated to two decimals whatever the industry version.
            return (Math.Truncate(this.AttendTotalAmount * 100) / 100).ToString();
        }

        [Printer.TemplateAnalyzer.TemplateField("优惠金额")]
        public string FormatPayAmount()
        {
            // DiscountAmount is what appears under the discount-amount label.
            return (Math.Truncate(this.DiscountAmount * 100) / 100).ToString();
        }

        [Printer.TemplateAnalyzer.TemplateField("最终实付")]
        public string FormatPaymentAmount()
        {
            return (Math.Truncate(this.PaymentAmount * 100) / 100).ToString();
        }

        [Printer.TemplateAnalyzer.TemplateField("最划算")]
        public string FormatIsMostDiscount()
        {
            // Returns an empty string, not null, when this is not the best deal.
            return this.IsMostDiscount ? "(最划算)" : "";
        }

        [Printer.TemplateAnalyzer.TemplateField("优惠券")]
        public string FormatCouponCount()
        {
            // A zero or negative count gives an empty string; a count of 3 gives "(3张券)".
            return this.CouponCount > 0 ? string.Format("({0}张券)", CouponCount) : "";
        }
    }
}
