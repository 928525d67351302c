/*
 * Holds a product sales summary for printing: the reporting period, the total quantity, totals
 * with and without product-attribute charges, and one row per product. SetTemplate fills
 * everything in one call. The two amount totals are private and reach the template only through
 * the formatting methods. Those methods truncate to three decimals for the fast-food industry
 * version and two otherwise.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.Printer.Template
{
    using Printer = PeltaLin.POSExternalDeviceServiceFramework.Printer;

    internal partial class SaleProductTemplate : PosTouch.P.BaseTemp
    {
        /// <summary>
        /// The items list is stored by reference, not copied, so later changes to it by the caller
        /// show up when printing.
        /// </summary>
        internal void SetTemplate(string startDate, string endDate, decimal totalQty, decimal totalAmount
            , decimal totalProductAttributeAmount, List<SaleProductItemTemp> items)
        {
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.TotalQty = totalQty;
            this.TotalAmount = totalAmount;
            this.TotalProductAttributeAmount = totalProductAttributeAmount;
            this.SaleProductItems = items;
        }

        [Printer.TemplateAnalyzer.TemplateField("统计开始时间")]
        public string StartDate { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("统计结束时间")]
        public string EndDate { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("总数量")]
        public decimal TotalQty { get; set; }

        /// <summary>
        /// Private and untagged; it includes attribute charges, which FormatTotalAmount subtracts.
        /// </summary>
        decimal TotalAmount { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("总金额")]
        public string FormatTotalAmount()
        {
            // For example, TotalAmount 50.129 with TotalProductAttributeAmount 5 prints 45.129 for
            // fast food and 45.12 otherwise.
            if (PosClientContext.IndustryVersion == IndustryVersion.FastFood)
                return (Math.Truncate((this.TotalAmount - this.TotalProductAttributeAmount) * 1000) / 1000).ToString();
            return (Math.Truncate((this.TotalAmount-this.TotalProductAttributeAmount) * 100) / 100).ToString();
        }

        decimal TotalProductAttributeAmount { get; set; }

        [Printer.TemplateAnalyzer.TemplateField("总金额(含口味)")]
        public string FormatTotalProductAttributeAmount()
        {
            // The attribute-inclusive label prints TotalAmount unchanged;
            // TotalProductAttributeAmount is used only in the subtraction above.
            if (PosClientContext.IndustryVersion == IndustryVersion.FastFood)
                return (Math.Truncate(this.TotalAmount * 1000) / 1000).ToString();
            return (Math.Truncate(this.TotalAmount * 100) / 100).ToString();
        }

        [Printer.TemplateAnalyzer.TemplateList()]
        public List<SaleProductItemTemp> SaleProductItems { get; set; }

        internal class SaleProductItemTemp
        {
            [Printer.TemplateAnalyzer.TemplateField("商品名称")]
            public string ProductName { get; set; }

            [Printer.TemplateAnalyzer.TemplateField("数量")]
            public string Qty { get; set; }

            public decimal TotalAmount { get; set; }

            [Printer.TemplateAnalyzer.TemplateField("小计")]
            public string FormatTotalAmount()
            {
                // Row subtotals follow the same truncation rule as the summary totals.
                if (PosClientContext.IndustryVersion == IndustryVersion.FastFood)
                    return (Math.Truncate(this.TotalAmount * 1000) / 1000).ToString();
                return (Math.Truncate(this.TotalAmount * 100) / 100).ToString();
            }
        }
    }
}
