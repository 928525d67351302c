/*
 * Layout for the take-out ticket. It moves the expiry date out of the per-item optional line into
 * a fourth table column, so it overrides GetTableCols with four widths. The base OnGetTemplate
 * calls GetTableCols virtually, and this class calls it the same way, so its sizes stay
 * consistent. The 瓶数 column prints whatever TakeOutDepositTicketTemplate puts in DepositQuantity,
 * and that template fills it with the take-out quantity.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Text;

namespace PeltaLin.BeverageDepositModule.Printer
{

    class TakeOutDepositTicketDataReader : BeverageDepositTicketDataReader
    {
        /// <summary>
        /// The four widths add up to the same totals as the base three-column layout. For example,
        /// Ticket80 gives 18+8+8+14=48, the same as 28+10+10. Ticket110 gives 25+11+11+19=66, and
        /// the fallback gives 10+4+4+7=25.
        /// </summary>
        protected override string GetTableCols(PrintTemplateSize? printTemplateSize)
        {
            if (printTemplateSize == PrintTemplateSize.Ticket80)
            {
                return "#table{18,8,8,14}";
            }
            else if (printTemplateSize == PrintTemplateSize.Ticket110)
            {
                return "#table{25,11,11,19}";
            }
            else
            {
                return "#table{10,4,4,7}";
            }
        }
        protected override string OnGetTemplate()
        {
            StringBuilder printBuilder = new StringBuilder();
            printBuilder.AppendLine("[$取酒单$]-align<center>-font<large>-blod<true>".Localize());
            printBuilder.AppendLine();
            // The table line is printed large and bold so the take-out table stands out at the top
            // of the slip.
            printBuilder.AppendLine("取出桌台：#{桌台}-font<large>-blod<true>".Localize());
            printBuilder.AppendLine("取出时间：#{取出时间}".Localize());
            printBuilder.AppendLine("顾客姓名：#{顾客姓名}".Localize());
            printBuilder.AppendLine("顾客电话：#{顾客电话}".Localize());
            printBuilder.AppendLine("酒柜：#{酒柜}".Localize());
            printBuilder.AppendLine(GetTableCols(this.OnGetPrinterSize()));
            printBuilder.AppendLine();
            printBuilder.AppendLine("#col{0}商品名称#col{1}[$余量$]-align<right>#col{2}[$瓶数$]-align<right>#col{3}[$过期时间$]-align<right>".Localize());
            printBuilder.AppendLine("#item");
            printBuilder.AppendLine("#col{0}#{商品名称}#col{1}#{余量}-align<right>#col{2}#{瓶数}-align<right>#col{3}#{过期时间}-align<right>".Localize());
            printBuilder.AppendLine("[?#{规格}?]-prefix<->".Localize());
            printBuilder.AppendLine("#item");
            printBuilder.AppendLine();
            printBuilder.AppendLine("取出备注：#{备注}".Localize());

            return printBuilder.ToString();
        }

        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.Description = "取酒单".Localize();
        }
    }
}
