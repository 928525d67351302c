/*
 * Layout for the renewal ticket. It reuses the base reader's printer size and three-column widths,
 * and adds the order number and renewal time lines to the header. Those placeholders, 存酒单号 and
 * 续存时间, are filled by the matching OrderNo and RenewDateTime fields on RenewDepositTicketTemplate.
 * All other placeholders and the item block are the same as on the deposit ticket.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System.Text;

namespace PeltaLin.BeverageDepositModule.Printer
{

    class RenewDepositTicketDataReader : BeverageDepositTicketDataReader
    {
        protected override string OnGetTemplate()
        {
            StringBuilder printBuilder = new StringBuilder();
            printBuilder.AppendLine("[$续存单$]-align<center>-font<large>-blod<true>".Localize());
            printBuilder.AppendLine();
            printBuilder.AppendLine("顾客姓名：#{顾客姓名}".Localize());
            printBuilder.AppendLine("顾客电话：#{顾客电话}".Localize());
            printBuilder.AppendLine("存酒单号：#{存酒单号}".Localize());
            printBuilder.AppendLine("续存时间：#{续存时间}".Localize());
            printBuilder.AppendLine("消费桌台：#{桌台}".Localize());
            printBuilder.AppendLine("存入酒柜：#{酒柜}".Localize());
            printBuilder.AppendLine(GetTableCols(this.OnGetPrinterSize()));
            printBuilder.AppendLine();
            printBuilder.AppendLine("#col{0}商品名称#col{1}[$余量$]-align<right>#col{2}[$瓶数$]-align<right>".Localize());
            printBuilder.AppendLine("#item");
            printBuilder.AppendLine("#col{0}#{商品名称}#col{1}#{余量}-align<right>#col{2}#{瓶数}-align<right>".Localize());
            printBuilder.AppendLine("[?#{规格}?]-prefix<->".Localize());
            printBuilder.AppendLine("[?过期时间：#{过期时间}?]".Localize());
            printBuilder.AppendLine("#item");
            printBuilder.AppendLine();
            printBuilder.AppendLine("备注：#{备注}".Localize());

            return printBuilder.ToString();
        }

        /// <summary>
        /// Only the description differs here. Size selection and column widths come unchanged from
        /// BeverageDepositTicketDataReader.
        /// </summary>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            commonProperty.Description = "续存单".Localize();
        }

    }
}
