/*
 * Builds the ticket template for the daily-summary history and sets the ticket's common header.
 * OnGetTemplate sizes a separator and a four-column table to the paper width read from the user
 * option. It then lays out the header fields, one row per record under 日结记录, and the
 * selected-count and totals lines. OnInitCommonProperty writes the header fields only when it is
 * handed a DailySummaryHistoryTicketTemplate.
 */
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;

namespace PeltaLin.ReportModule.Print
{
    /// <summary>
    /// Prints the daily-summary history records picked in DailySummaryHistoryViewModel
    /// (DailySummaryHistoryTicketTemplate) on the ticket printer: the header fields, one row per record
    /// (the "日结记录" list) and the totals.
    /// </summary>
    public class DailySummaryHistoryTicketDataReader : TagTicketDataReader
    {
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            var template = model as DailySummaryHistoryTicketTemplate;
            // For any other model, Description, DeviceName and TableInfo are left as they were;
            // nothing is reset.
            if (template != null)
            {
                // The count comes from SelectedCount, not from the rows; for example, 5 gives "
                // 共5笔日结".
                commonProperty.Description = " 共" + template.SelectedCount + "笔日结";
                commonProperty.DeviceName = "小票打印机(日结汇总)";
                commonProperty.TableInfo = string.Empty;
            }
        }

        protected override string OnGetTemplate()
        {
            // Null from OnGetPrinterSize means the 80 mm layout.
            var size = OnGetPrinterSize() ?? PrintTemplateSize.Ticket80;
            int width;
            string table;
            switch (size)
            {
                case PrintTemplateSize.Ticket58:
                    width = 32;
                    // Each width set fills its line: 14+4+7+7=32, 22+10+16+16=64 and
                    // 18+6+12+12=48.
                    table = "#table{14,4,7,7}";
                    break;
                case PrintTemplateSize.Ticket110:
                    width = 64;
                    table = "#table{22,10,16,16}";
                    break;
                default:
                    width = 48;
                    table = "#table{18,6,12,12}";
                    break;
            }
            var line = new string('-', width);
            var sb = new StringBuilder();
            sb.AppendLine("[$日结汇总报表$]-align<center>-blod<true>");
            sb.AppendLine("门店：#{门店名称}");
            sb.AppendLine("收银员：#{收银员}");
            sb.AppendLine("时间：#{时间范围}");
            sb.AppendLine("打印时间：#{打印时间}");
            sb.AppendLine(line);
            sb.AppendLine(table);
            sb.AppendLine("#col{0}日期#col{1}单量#col{2}收银总额#col{3}净销售额");
            // One row per element of the 日结记录 list; the #table:end after the closing #item ends
            // the table.
            sb.AppendLine("#item-日结记录");
            sb.AppendLine("#col{0}#{日期}#col{1}#{单量}#col{2}#{收银总额}#col{3}#{净销售额}");
            sb.AppendLine("#item");
            sb.AppendLine("#table:end");
            sb.AppendLine(line);
            // The summary lines follow the table once, outside the repeated block.
            sb.AppendLine("选中记录：#{选中笔数}");
            sb.AppendLine("总单量：#{总单量}");
            sb.AppendLine("合计收银总额：#{合计收银总额}");
            sb.AppendLine("合计净销售额：#{合计净销售额}");
            return sb.ToString();
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            // 58, 80 and 110 map to their ticket sizes, and any other value maps to null.
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>(false).Get();
            switch (userOption.SelectedTicketPrinterTemplate)
            {
                case 58: return PrintTemplateSize.Ticket58;
                case 80: return PrintTemplateSize.Ticket80;
                case 110: return PrintTemplateSize.Ticket110;
                default: return null;
            }
        }
    }
}
