/*
 * Builds the text layout for the deposit ticket and chooses the paper size from the user option
 * SelectedTicketPrinterTemplate. The #{...} placeholders must match the TemplateField names on
 * BeverageDepositTicketTemplate, such as 桌台 and 酒柜, or those fields are not filled. Subclasses
 * override OnGetTemplate and GetTableCols to reuse the size logic.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;
using System.Text;

namespace PeltaLin.BeverageDepositModule.Printer
{
    class BeverageDepositTicketDataReader : TagTicketDataReader
    {
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var globalOption = ObjectsContainer.GetObject<Domain.Repositories.IUserOptionRepository>().Get();
            // Only 58, 80 and 110 are recognised, and any other stored value prints as 80.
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
        /// Returns the three column widths used by #col{0} to #col{2}. Ticket80 gives 28+10+10=48
        /// and Ticket110 gives 36+15+15=66. Ticket58, null and any other size fall to the 13+6+6=25
        /// branch.
        /// </summary>
        protected virtual string GetTableCols(PrintTemplateSize? printTemplateSize)
        {
            if (printTemplateSize == PrintTemplateSize.Ticket80)
            {
                return "#table{28,10,10}";
            }
            else if (printTemplateSize == PrintTemplateSize.Ticket110)
            {
                return "#table{36,15,15}";
            }
            else
            {
                return "#table{13,6,6}";
            }
        }
        protected override string OnGetTemplate()
        {
            StringBuilder printBuilder = new StringBuilder();
            printBuilder.AppendLine("[$存酒单$]-align<center>-font<large>-blod<true>".Localize());
            printBuilder.AppendLine();
            printBuilder.AppendLine("顾客姓名：#{顾客姓名}".Localize());
            printBuilder.AppendLine("顾客电话：#{顾客电话}".Localize());
            printBuilder.AppendLine("消费桌台：#{桌台}".Localize());
            printBuilder.AppendLine("存入酒柜：#{酒柜}".Localize());
            // Passing OnGetPrinterSize through a virtual call lets a subclass with a different
            // column count pick its own widths for the same size.
            printBuilder.AppendLine(GetTableCols(this.OnGetPrinterSize()));
            printBuilder.AppendLine();
            printBuilder.AppendLine("#col{0}商品名称#col{1}[$余量$]-align<right>#col{2}[$瓶数$]-align<right>".Localize());
            // The lines between the two #item markers form the per-item block, filled once for
            // each entry of the template's TemplateList.
            printBuilder.AppendLine("#item");
            printBuilder.AppendLine("#col{0}#{商品名称}#col{1}#{余量}-align<right>#col{2}#{瓶数}-align<right>".Localize());
            printBuilder.AppendLine("[?#{规格}?]-prefix<->".Localize());
            printBuilder.AppendLine("[?过期时间：#{过期时间}?]".Localize());
            printBuilder.AppendLine("#item");
            printBuilder.AppendLine();
            printBuilder.AppendLine("备注：#{备注}".Localize());

            return printBuilder.ToString();
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.Description = "存酒单".Localize();
        }
    }
}
