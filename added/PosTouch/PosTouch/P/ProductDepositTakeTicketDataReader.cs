/*
 * This builds the text template of the take-out slip and chooses the paper size from the user's
 * options. OnGetPrinterSize maps the stored width to a template size. OnGetTemplate writes the
 * header fields, a three-column table sized to that width and the item rows between two #item
 * markers, followed by an optional remark and end note.
 */
using System.Text;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch.Printer.PrintDataReader;

namespace PosTouch.P
{
    /// <summary>
    /// The layout of a member's take-out slip (ProductDepositTakeTemp) at the ticket paper width of the settings
    /// (58, 80 or 110 mm; another width prints as 80 mm).
    /// </summary>
    internal class ProductDepositTakeTicketDataReader : TagTicketDataReader
    {
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            // The options are read anew on every call, so a change of width applies to the next
            // slip.
            var userOption = ObjectsContainer.GetObject<IUserOptionRepository>().Get();
            switch (userOption.SelectedTicketPrinterTemplate)
            {
                // Only 58 and 110 have their own sizes; 80 and any other value print at 80 mm.
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 110:
                    return PrintTemplateSize.Ticket110;
                default:
                    return PrintTemplateSize.Ticket80;
            }
        }

        private static string GetTableCols(PrintTemplateSize? printTemplateSize)
        {
            // The column widths grow with the paper: 80 mm gives 28+10+10 = 48, 110 mm gives
            // 36+15+15 = 66, and anything else, including 58 mm, gives 13+6+6 = 25.
            if (printTemplateSize == PrintTemplateSize.Ticket80)
            {
                return "#table{28,10,10}";
            }
            if (printTemplateSize == PrintTemplateSize.Ticket110)
            {
                return "#table{36,15,15}";
            }
            return "#table{13,6,6}";
        }

        protected override string OnGetTemplate()
        {
            var sb = new StringBuilder();
            sb.AppendLine("#{标题}-align<center>-font<large>-blod<true>");
            sb.AppendLine("[?#{重打}?]-align<center>");
            sb.AppendLine();
            sb.AppendLine("门店名称：#{门店名称}".Localize());
            sb.AppendLine("会员姓名：#{会员姓名}".Localize());
            sb.AppendLine("会员电话：#{会员电话}".Localize());
            sb.AppendLine("取件时间：#{取件时间}".Localize());
            sb.AppendLine("收银员：#{收银员}".Localize());
            // The size is asked for again here so that the table's columns match the paper
            // OnGetPrinterSize chose.
            sb.AppendLine(GetTableCols(OnGetPrinterSize()));
            sb.AppendLine();
            // The column header line comes before the first #item, so it prints once.
            sb.AppendLine("#col{0}商品名称#col{1}[$取件数量$]-align<right>#col{2}[$剩余数量$]-align<right>".Localize());
            sb.AppendLine("#item");
            // The lines between the two #item markers repeat once for each entry of
            // ProductDepositTakeTemp.Items.
            sb.AppendLine("#col{0}#{商品名称}#col{1}#{取件数量}-align<right>#col{2}#{剩余数量}-align<right>");
            // A specification line follows each item row, prefixed with a dash.
            sb.AppendLine("[?#{规格}?]-prefix<->");
            sb.AppendLine("#item");
            sb.AppendLine();
            sb.AppendLine("[?备注：#{备注}?]".Localize());
            sb.AppendLine("[?#{台尾}?]");
            return sb.ToString();
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // Description is set to 取货单, whatever the model.
            commonProperty.Description = "取货单".Localize();
        }
    }
}
