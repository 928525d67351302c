/*
 * Builds the print-template text for the meal-period sales ticket and fills the ticket's common
 * header fields. OnGetTemplate asks OnGetPrinterSize for the paper width chosen in the user
 * option. It then picks a separator length and column widths to match, and emits a tag template
 * whose list sections repeat once per entry of the model. OnInitCommonProperty reads the day count
 * from whichever model it is handed, falling back to the one given at construction.
 */
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;
using ProductStatisticsPrintModel = PosTouch.Printer.PrintDataReader.Ticket.ProductStatisticsPrintModel;

namespace PeltaLin.ReportModule.Print
{
    /// <summary>
    /// Prints the meal-period sales report the report page sends ("BusinessPeriodSaleStatisticsPrint"):
    /// it reuses ProductStatisticsPrintModel, whose "餐段" list names the periods and whose "营业数据"
    /// list holds one day per entry with its per-period rows ("营业数据详情").
    /// </summary>
    public class BusinessPeriodSaleStatisticsTicketDataReader : TagTicketDataReader
    {
        /// <summary>
        /// Model held from construction; used only when the model passed to OnInitCommonProperty is
        /// not a ProductStatisticsPrintModel.
        /// </summary>
        private readonly ProductStatisticsPrintModel printModel;

        public BusinessPeriodSaleStatisticsTicketDataReader(ProductStatisticsPrintModel printModel)
        {
            this.printModel = printModel;
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // A null or foreign model falls back to the stored one; if both are null, data is null
            // and the description below ends up empty.
            var data = (model as ProductStatisticsPrintModel ?? printModel)?.printData;
            // The lifted comparison of null with 0 is false, so a missing or empty summaryList
            // gives an empty description; three days give " 共3天".
            commonProperty.Description = data?.summaryList?.Length > 0 ? " 共" + data.summaryList.Length + "天" : string.Empty;
            commonProperty.DeviceName = "小票打印机(餐段销售统计)";
            commonProperty.TableInfo = string.Empty;
        }

        protected override string OnGetTemplate()
        {
            // A template number outside 58, 80 and 110 yields null from OnGetPrinterSize and so
            // the 80 mm layout, the same as the default branch below.
            var size = OnGetPrinterSize() ?? PrintTemplateSize.Ticket80;
            int width;
            string periodTable;
            string dataTable;
            switch (size)
            {
                case PrintTemplateSize.Ticket58:
                    width = 32;
                    // Column widths add up to the line width in every case: 12+20 and 8+9+9+6 make
                    // 32, 18+30 and 12+14+14+8 make 48, 24+40 and 16+18+18+12 make 64.
                    periodTable = "#table{12,20}";
                    dataTable = "#table{8,9,9,6}";
                    break;
                case PrintTemplateSize.Ticket110:
                    width = 64;
                    periodTable = "#table{24,40}";
                    dataTable = "#table{16,18,18,12}";
                    break;
                default:
                    width = 48;
                    periodTable = "#table{18,30}";
                    dataTable = "#table{12,14,14,8}";
                    break;
            }
            var line = new string('-', width);
            var sb = new StringBuilder();
            sb.AppendLine("[$餐段销售统计报表$]-align<center>-blod<true>");
            sb.AppendLine("门店：#{门店名称}");
            sb.AppendLine("统计开始时间：#{统计开始时间}");
            sb.AppendLine("统计结束时间：#{统计结束时间}");
            sb.AppendLine("打印时间：#{打印时间}");
            sb.AppendLine("打印员工：#{收银员名称}（#{收银员编号}）");
            sb.AppendLine(line);
            sb.AppendLine(periodTable);
            sb.AppendLine("#col{0}餐段#col{1}时间");
            sb.AppendLine("#item-餐段");
            sb.AppendLine("#col{0}#{餐段}#col{1}#{时间}");
            sb.AppendLine("#item");
            sb.AppendLine("#table:end");
            sb.AppendLine(line);
            // The outer #item-营业数据 block repeats once per day; inside it #item1-营业数据详情 repeats
            // once per period row, so each day prints its own heading, table and separator before
            // the outer #item closes.
            sb.AppendLine("#item-营业数据");
            sb.AppendLine("[$#{时段}$]-blod<true>");
            sb.AppendLine(dataTable);
            sb.AppendLine("#col{0}时段#col{1}营业额#col{2}营业实收#col{3}订单量");
            sb.AppendLine("#item1-营业数据详情");
            sb.AppendLine("#col{0}#{时段}#col{1}#{营业额}#col{2}#{营业实收}#col{3}#{订单量}");
            sb.AppendLine("#item1");
            sb.AppendLine("#table:end");
            sb.AppendLine(line);
            sb.AppendLine("#item");
            return sb.ToString();
        }

        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            // Reads the stored option on every call, so a changed printer template takes effect at
            // the next print.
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
