/*
 * Builds the ticket template for set-meal sales statistics and sets the ticket's common header.
 * The paper width from the user option selects the separator length and the three column widths.
 * The template prints the header fields, one row per set meal from the 套餐 list, then the two
 * totals, all filled from a PromotionGroupStatisticsPrintModel by tag name.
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
    /// Prints the set-meal statistics (PromotionGroupStatisticsPrintModel) on the ticket printer: one
    /// row per set meal with its sales and takings, then the totals.
    /// </summary>
    public class BusinessPromotionGroupStatisticsTicketDataReader : TagTicketDataReader
    {
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // With no stored fallback model, any other model type leaves printModel null and the
            // description empty; two set meals give " 共2个套餐".
            var printModel = model as PromotionGroupStatisticsPrintModel;
            commonProperty.Description = printModel?.printData?.list?.Length > 0 ? " 共" + printModel.printData.list.Length + "个套餐" : string.Empty;
            commonProperty.DeviceName = "小票打印机(套餐统计)";
            commonProperty.TableInfo = string.Empty;
        }

        protected override string OnGetTemplate()
        {
            // An unknown or missing template number comes back as null and falls to the 80 mm
            // layout.
            var size = OnGetPrinterSize() ?? PrintTemplateSize.Ticket80;
            int width;
            string table;
            switch (size)
            {
                case PrintTemplateSize.Ticket58:
                    width = 32;
                    // Widths sum to the line width: 16+7+9=32, 36+12+16=64 and 26+10+12=48, with
                    // the name column taking the widest share.
                    table = "#table{16,7,9}";
                    break;
                case PrintTemplateSize.Ticket110:
                    width = 64;
                    table = "#table{36,12,16}";
                    break;
                default:
                    width = 48;
                    table = "#table{26,10,12}";
                    break;
            }
            var line = new string('-', width);
            var sb = new StringBuilder();
            sb.AppendLine("[$套餐销售统计报表$]-align<center>-blod<true>");
            sb.AppendLine("门店：#{门店名称}");
            sb.AppendLine("统计开始时间：#{统计开始时间}");
            sb.AppendLine("统计结束时间：#{统计结束时间}");
            sb.AppendLine("打印时间：#{打印时间}");
            sb.AppendLine("打印员工：#{收银员名称}（#{收银员编号}）");
            sb.AppendLine(line);
            sb.AppendLine(table);
            sb.AppendLine("#col{0}套餐名称#col{1}销量#col{2}实收");
            // Repeats the next row once per element of the list the model exposes under 套餐.
            sb.AppendLine("#item-套餐");
            sb.AppendLine("#col{0}#{套餐名称}#col{1}#{销量}#col{2}#{实收}");
            sb.AppendLine("#item");
            sb.AppendLine("#table:end");
            sb.AppendLine(line);
            // The totals sit after the table and separator, outside the repeated block, so they
            // print once.
            sb.AppendLine("套餐总销量：#{套餐总销量}");
            sb.AppendLine("套餐总实收：#{套餐总实收}");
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
