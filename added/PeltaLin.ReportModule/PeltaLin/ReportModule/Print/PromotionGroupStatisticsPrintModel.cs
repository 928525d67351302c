/*
 * Wraps the set-meal statistics for the ticket template. Methods and properties marked with
 * TemplateField or TemplateList supply the values for the matching #{...} tags and list sections.
 * Header dates come from printData, while shop name, print time and cashier come from the current
 * account and cashier at the moment each is read. Every accessor tolerates a null printData or a
 * missing part and returns null.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.ReportModule.Print
{
    /// <summary>
    /// The set-meal (promotion group) statistics the report page sends as JSON
    /// ("PromotionGroupStatisticsReportPrint"): PromotionGroupPrintData is the page's data, this outer
    /// model adds the shop, print time and cashier the ticket header shows. Its field names follow
    /// ProductStatisticsPrintModel's (header.beginDateTime/endDateTime, a list and a summary).
    /// </summary>
    public class PromotionGroupStatisticsPrintModel
    {
        public PromotionGroupStatisticsPrintModel(PromotionGroupPrintData printData)
        {
            this.printData = printData;
        }

        /// <summary>
        /// Settable, so the data can be replaced after construction; every accessor below reads it
        /// afresh.
        /// </summary>
        public PromotionGroupPrintData printData { get; set; }

        [TemplateField("门店名称")]
        public string FormatShopName()
        {
            // Null when there is no current account.
            return SecurityContext.Account?.Company;
        }

        [TemplateField("统计开始时间")]
        public string FormatBeginDateTime()
        {
            return printData?.header?.beginDateTime;
        }

        [TemplateField("统计结束时间")]
        public string FormatEndDateTime()
        {
            return printData?.header?.endDateTime;
        }

        [TemplateField("打印时间")]
        public string FormatPrintTime()
        {
            // Evaluated when the tag is read, so it shows the time of printing rather than the
            // time of the data.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        [TemplateField("收银员名称")]
        public string FormatCashierName()
        {
            return Cashier.Current?.Name;
        }

        [TemplateField("收银员编号")]
        public string FormatCashierNo()
        {
            return Cashier.Current?.JobNumber;
        }

        /// <summary>
        /// Feeds the 套餐 list section; each PromotionGroupItem then supplies its own tagged fields
        /// for its row.
        /// </summary>
        [TemplateList("套餐")]
        public PromotionGroupItem[] FormatList()
        {
            return printData?.list;
        }

        [TemplateField("套餐总销量")]
        public string FormatTotalNum()
        {
            return printData?.summary?.totalNum;
        }

        /// <summary>
        /// Nullable, so it returns null rather than 0 when the summary is missing; with the .NET
        /// format "0.##", 125.50 becomes 125.5 and 125 stays 125.
        /// </summary>
        [TemplateField("套餐总实收", Format = "0.##")]
        public decimal? FormatTotalAmount()
        {
            return printData?.summary?.totalAmount;
        }

        public class PromotionGroupPrintData
        {
            public PromotionGroupHeader header { get; set; }

            public PromotionGroupItem[] list { get; set; }

            public PromotionGroupSummary summary { get; set; }
        }

        public class PromotionGroupHeader
        {
            public string beginDateTime { get; set; }

            public string endDateTime { get; set; }
        }

        /// <summary>
        /// One row of the set-meal table, carrying the name, sales and takings tags.
        /// </summary>
        public class PromotionGroupItem
        {
            [TemplateField("套餐名称")]
            public string name { get; set; }

            /// <summary>
            /// Kept as text, unlike the amount, so it is passed through as received.
            /// </summary>
            [TemplateField("销量")]
            public string totalNum { get; set; }

            [TemplateField("实收", Format = "0.##")]
            public decimal totalAmount { get; set; }
        }

        /// <summary>
        /// Carries the totals but has no template attributes; only the outer model's methods expose
        /// them.
        /// </summary>
        public class PromotionGroupSummary
        {
            public string totalNum { get; set; }

            public decimal totalAmount { get; set; }
        }
    }
}
