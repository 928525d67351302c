/*
 * Holds one row of a hand-over summary for template printing, where the two TemplateField methods
 * turn the stored numbers into the quantity and amount cells. The internal package fields are read
 * only when IsPackagePromotion is set. In that case the cells show order count with sets sold, and
 * set sales with discount, instead of a plain count and amount.
 */
using PeltaLin;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;

namespace PosTouch.P
{
    /// <summary>
    /// 项目类
    /// </summary>
    public class HandOverItemTemp
    {
        /// <summary>
        /// 项目
        /// </summary>
        [TemplateField("项目")]
        public string Caption { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string OrderUnitName { get; set; }

        /// <summary>
        /// 售出数量
        /// </summary>
        public decimal? OrderCount { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal? OrderAmount { get; set; }

        /// <summary>
        /// 是否是组合促销
        /// </summary>
        internal bool IsPackagePromotion { get; set; }

        /// <summary>
        /// 售出套
        /// </summary>
        internal decimal? PackageCount { get; set; }

        /// <summary>
        /// 套餐售价
        /// </summary>
        internal decimal? PackageSaleAmount { get; set; }

        /// <summary>
        /// 促销优惠总额
        /// </summary>
        internal decimal? PromotionDiscountAmount { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        /// <returns></returns>
        [TemplateField("数量")]
        public string FormatOrderCount()
        {
            // A null count gives an empty cell, whatever the promotion flag says.
            if (OrderCount == null)
                return String.Empty;
            // "0.##" drops trailing zeros, so OrderCount 3 and PackageCount 2.50 give "3单 2.5份"
            // before localization; a missing PackageCount prints as 0.
            if (IsPackagePromotion)
                return String.Format("{0}单 {1}份".Localize(), OrderCount.Value.ToString("0.##"), (PackageCount ?? 0).ToString("0.##"));
            else
                return OrderCount.ToString() + (OrderUnitName ?? "单".Localize());
        }

        /// <summary>
        /// 金额
        /// </summary>
        /// <returns></returns>
        [TemplateField("金额")]
        public string FormatOrderAmount()
        {
            // OrderAmount only decides whether the cell is blank; package rows never print it.
            if (OrderAmount == null)
                return String.Empty;
            // Nulls print as 0.00, and the "\n" splits the cell into two lines; a plain row of
            // 1234.5 prints "1,234.50" under a culture using comma grouping.
            if (IsPackagePromotion)
                return String.Format("共售{0:N2}元\n共优惠{1:N2}元".Localize(), PackageSaleAmount ?? 0, PromotionDiscountAmount ?? 0);
            else
                return String.Format("{0:N2}", OrderAmount.Value);
        }
    }
}
