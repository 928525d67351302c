/*
 * Layout for the self-service take-out reminder slip. It picks the paper size from the user
 * option, resolving the repository through InstanceFactory.Current, and builds a two-column table
 * of product and quantity taken out. The table is followed by a barcode and a printed line for the
 * deposit order number. Its placeholders, including 打印时间, 取出瓶数 and 存酒单号, must match the
 * TemplateField names on TakeOutRemindDataTemplate. It derives from TagTicketDataReader, not from
 * BeverageDepositTicketDataReader, so its size mapping is a separate copy that must be kept in
 * step by hand.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;
using System.Text;

namespace PeltaLin.BeverageDepositModule.Printer
{
    class TakeOutRemindDataReader : TagTicketDataReader
    {
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var globalOption = InstanceFactory.Current.GetInstance<IUserOptionRepository>().Get();
            switch (globalOption.SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 80:
                    return PrintTemplateSize.Ticket80;
                case 110:
                    return PrintTemplateSize.Ticket110;
                default:
                    return PrintTemplateSize.Ticket80;
            }
        }
        /// <summary>
        /// The two widths keep the same totals as the other tickets: 38+10=48 for Ticket80,
        /// 51+15=66 for Ticket110, and 19+6=25 for Ticket58 or any other value.
        /// </summary>
        protected virtual string GetTableCols(PrintTemplateSize? printTemplateSize)
        {
            if (printTemplateSize == PrintTemplateSize.Ticket80)
            {
                return "#table{38,10}";
            }
            else if (printTemplateSize == PrintTemplateSize.Ticket110)
            {
                return "#table{51,15}";
            }
            else
            {
                return "#table{19,6}";
            }
        }
        protected override string OnGetTemplate()
        {
            var printBuilder = new StringBuilder();
            printBuilder.AppendLine("[$顾客自助取酒提醒$]-align<center>-font<large>-blod<true>".Localize());
            printBuilder.AppendLine();
            printBuilder.AppendLine("[$桌台：$]-font<large>-blod<true>#{桌台}-font<large>-blod<true>".Localize());
            printBuilder.AppendLine("顾客：#{顾客姓名}（#{顾客电话}）".Localize());
            printBuilder.AppendLine("打印时间：#{打印时间}".Localize());
            printBuilder.AppendLine("-----------------------------------------------");
            printBuilder.AppendLine(GetTableCols(OnGetPrinterSize()));
            printBuilder.AppendLine("#col{0}商品名称#col{1}[$取出瓶数$]-align<center>".Localize());
            printBuilder.AppendLine("#item");
            // The literal x before the placeholder prints the quantity as a count, for example x2.
            printBuilder.AppendLine("#col{0}#{商品名称}#col{1}x#{取出瓶数}-align<center>".Localize());
            printBuilder.AppendLine("[?#{规格}?]-prefix<->".Localize());
            printBuilder.AppendLine("#item");
            // The table is closed explicitly here, so the dashed rule, barcode and order number
            // after it are laid out outside the two-column table.
            printBuilder.AppendLine("#table:end");
            printBuilder.AppendLine("-----------------------------------------------");
            // The same order number placeholder feeds both the barcode and the text line below it.
            printBuilder.AppendLine("#barcode{#{存酒单号}}-align<center>".Localize());
            printBuilder.AppendLine("存酒单号：#{存酒单号}".Localize());
            printBuilder.AppendLine("请及时在POS操作完成取酒".Localize());

            return printBuilder.ToString();
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.Description = "顾客自助取酒提醒".Localize();
        }
    }
}
