/*
 * Builds a printable summary ticket from a set of selected historical daily-summary records.
 * Create drops null records and orders the rest by start time. It then stores the overall time
 * range, the totals, a cashier label and one formatted row per record on a new template. The
 * template engine reads the attributed properties and methods: the Format methods turn the stored
 * numbers into printed text, and FormatItems supplies the row list. Create should be used to build
 * the ticket, because the parameterless constructor leaves the range and totals at their defaults.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;
using PeltaLin.ReportModule.ViewModels.DailySummary;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ReportModule.Print
{
    /// <summary>
    /// 历史日结历史销售小票打印模板。
    /// </summary>
    public partial class DailySummaryHistoryTicketTemplate : BaseTemp
    {
        /// <summary>
        /// 初始化打印模板。
        /// </summary>
        public DailySummaryHistoryTicketTemplate()
        {
            // Starting with an empty list means a template built from no records prints no rows.
            Items = new List<DailySummaryHistoryTicketItem>();
        }

        /// <summary>
        /// 按勾选历史日结记录创建打印模板。
        /// </summary>
        /// <param name="selectedItems">已勾选历史日结记录。</param>
        /// <returns>打印模板。</returns>
        public static DailySummaryHistoryTicketTemplate Create(
            IEnumerable<DailySummaryHistoryItemViewModel> selectedItems)
        {
            // Null input and null entries are both dropped, and sorting by start time fixes the
            // print order of the rows: records starting at 10:00 and 08:00 print as 08:00 then
            // 10:00.
            List<DailySummaryHistoryItemViewModel> validItems = selectedItems == null
                ? new List<DailySummaryHistoryItemViewModel>()
                : selectedItems.Where(item => item != null).OrderBy(item => item.StartDateTime).ToList();
            DailySummaryHistoryTicketTemplate template = new DailySummaryHistoryTicketTemplate();
            // With no account in the security context the shop name prints empty.
            template.ShopName = SecurityContext.Account == null ? string.Empty : SecurityContext.Account.Company;
            template.SelectedCount = validItems.Count;

            // With no valid records this block is skipped, so the range keeps the DateTime
            // default, the totals stay zero and the cashier label stays unset.
            if (validItems.Count > 0)
            {
                // The range takes the earliest start and the latest end across all records rather
                // than the first and last row: 08:00–12:00 and 09:00–18:00 give 08:00 to 18:00.
                template.BeginDateTime = validItems.Min(item => item.StartDateTime);
                template.EndDateTime = validItems.Max(item => item.EndDateTime);
                // Totals are summed from the numeric values, not from the formatted row strings,
                // so the rounding in row text does not carry into them.
                template.TotalQuantity = validItems.Sum(item => item.TotalQuantityValue);
                template.TotalAmount = validItems.Sum(item => item.TotalAmountValue);
                template.NetSales = validItems.Sum(item => item.NetSalesValue);
                template.CashierInfo = CreateCashierInfo(validItems);
                // The newline in the format string prints each row's start and end on two lines.
                template.Items = validItems.Select(item => new DailySummaryHistoryTicketItem
                {
                    Date = string.Format("{0:yyyy/MM/dd HH:mm}\n{1:yyyy/MM/dd HH:mm}",
                        item.StartDateTime,
                        item.EndDateTime),
                    Quantity = FormatQuantity(item.TotalQuantityValue),
                    TotalAmount = FormatMoney(item.TotalAmountValue),
                    NetSales = FormatMoney(item.NetSalesValue)
                }).ToList();
            }

            return template;
        }

        /// <summary>
        /// 门店名称。
        /// </summary>
        [TemplateField("门店名称")]
        public string ShopName { get; set; }

        /// <summary>
        /// 收银员。
        /// </summary>
        [TemplateField("收银员")]
        public string CashierInfo { get; set; }

        /// <summary>
        /// 历史时间范围起始值。
        /// </summary>
        public DateTime BeginDateTime { get; set; }

        /// <summary>
        /// 历史时间范围结束值。
        /// </summary>
        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// 已选交班笔数。
        /// </summary>
        public int SelectedCount { get; set; }

        /// <summary>
        /// 合计单量值。
        /// </summary>
        public decimal TotalQuantity { get; set; }

        /// <summary>
        /// 合计收银总额值。
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 合计净销售额值。
        /// </summary>
        public decimal NetSales { get; set; }

        /// <summary>
        /// 历史日结明细。
        /// </summary>
        public List<DailySummaryHistoryTicketItem> Items { get; set; }

        /// <summary>
        /// 格式化历史时间范围。
        /// </summary>
        /// <returns>打印值。</returns>
        [TemplateField("时间范围")]
        public string FormatDateRange()
        {
            // Both ends are printed to the minute and joined by 至.
            return string.Format("{0:yyyy/MM/dd HH:mm} 至 {1:yyyy/MM/dd HH:mm}", BeginDateTime, EndDateTime);
        }

        /// <summary>
        /// 格式化选中笔数。
        /// </summary>
        /// <returns>打印值。</returns>
        [TemplateField("选中笔数")]
        public string FormatSelectedCount()
        {
            // Three selected records print as 3笔.
            return string.Format("{0}笔", SelectedCount);
        }

        /// <summary>
        /// 格式化合计单量。
        /// </summary>
        /// <returns>打印值。</returns>
        [TemplateField("总单量")]
        public string FormatTotalQuantity()
        {
            return FormatQuantity(TotalQuantity);
        }

        /// <summary>
        /// 格式化合计收银总额。
        /// </summary>
        /// <returns>打印值。</returns>
        [TemplateField("合计收银总额")]
        public string FormatTotalAmount()
        {
            return FormatMoney(TotalAmount);
        }

        /// <summary>
        /// 格式化合计净销售额。
        /// </summary>
        /// <returns>打印值。</returns>
        [TemplateField("合计净销售额")]
        public string FormatNetSales()
        {
            return FormatMoney(NetSales);
        }

        /// <summary>
        /// 格式化打印时间。
        /// </summary>
        /// <returns>打印值。</returns>
        [TemplateField("打印时间", Format = "yyyy/MM/dd HH:mm:ss")]
        public DateTime FormatPrintTime()
        {
            // The time is taken when the engine reads this field, so it records the moment of
            // printing rather than when Create ran; the attribute's Format sets the printed text.
            return DateTime.Now;
        }

        /// <summary>
        /// 格式化历史日结明细。
        /// </summary>
        /// <param name="args">模板构建参数。</param>
        /// <param name="fieldArgs">字段构建参数。</param>
        /// <returns>历史日结明细。</returns>
        [TemplateList("日结记录")]
        public List<DailySummaryHistoryTicketItem> FormatItems(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Falls back to an empty list if Items was set to null after construction.
            return Items ?? new List<DailySummaryHistoryTicketItem>();
        }

        private static string CreateCashierInfo(IEnumerable<DailySummaryHistoryItemViewModel> items)
        {
            // Blank cashier entries are ignored and duplicates merged, so two records by the same
            // cashier count as one name.
            List<string> cashierNames = items.Select(item => item.PrintCashierInfo)
                .Where(item => !string.IsNullOrWhiteSpace(item))
                .Distinct()
                .ToList();
            // No named cashier at all prints 全部收银员.
            if (cashierNames.Count == 0)
            {
                return "全部收银员";
            }

            if (cashierNames.Count == 1)
            {
                // Exactly one distinct name is printed as it is.
                return cashierNames[0];
            }

            // Two or more distinct names collapse into a single 多个收银员 label instead of being
            // listed.
            return "多个收银员";
        }

        private static string FormatQuantity(decimal value)
        {
            // The 0.## pattern drops trailing zeros and keeps at most two decimals: 12.50 prints
            // 12.5 and 3 prints 3.
            return value.ToString("0.##");
        }

        private static string FormatMoney(decimal value)
        {
            // N2 always shows two decimals with the current culture's group separators, so 1234.5
            // prints ￥1,234.50 under a culture that groups with commas.
            return "￥" + value.ToString("N2");
        }
    }

    /// <summary>
    /// 历史日结历史销售小票明细打印项。
    /// </summary>
    public class DailySummaryHistoryTicketItem
    {
        /// <summary>
        /// 日期。
        /// </summary>
        [TemplateField("日期")]
        public string Date { get; set; }

        /// <summary>
        /// 单量。
        /// </summary>
        [TemplateField("单量")]
        public string Quantity { get; set; }

        /// <summary>
        /// 收银总额。
        /// </summary>
        [TemplateField("收银总额")]
        public string TotalAmount { get; set; }

        /// <summary>
        /// 净销售额。
        /// </summary>
        [TemplateField("净销售额")]
        public string NetSales { get; set; }
    }
}
