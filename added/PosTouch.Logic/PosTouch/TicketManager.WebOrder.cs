using System;
using System.Data.SQLite;
using System.Text;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.DAL;
using PosTouch.P;

namespace PosTouch
{
    internal partial class TicketManager
    {
        /// <summary>The till's sale ticket of the online order (ticket.webOrderNO, the latest), or null.</summary>
        internal static Ticket GetTicketByWebOrderNo(string webOrderNo)
        {
            if (string.IsNullOrEmpty(webOrderNo))
            {
                return null;
            }
            long uid = DBHelper.GetScalarX("SELECT uId FROM ticket WHERE webOrderNO = @webOrderNO ORDER BY datetime DESC LIMIT 1",
                new SQLiteParameter("@webOrderNO", webOrderNo));
            return uid == 0 ? null : ObjectsContainer.GetObject<ITicketRepository>(false).GetByTicketUid(uid);
        }

        /// <summary>
        /// Prints the ticket under the title on the ticket printer (AppPrinter's ticket queue) as a
        /// plain text slip: store, cashier, ticket and web-order numbers, time, amount and remark.
        /// </summary>
        internal static void TicketPrinter(string title, Ticket ticket)
        {
            if (ticket == null)
            {
                return;
            }
            string divider = StringHelper.SubStr("-----------------------------------------------", GlobalProperty.TicketPrintSize, "", true);
            var builder = new StringBuilder();
            builder.AppendLine(title);
            builder.AppendLine("店名：" + SecurityContext.Account?.Company);
            if (Cashier.Current != null)
            {
                builder.AppendLine(string.Format("收银员：{0}({1})", Cashier.Current.Name, Cashier.Current.JobNumber));
            }
            builder.AppendLine("流水号：" + ticket.Sn);
            if (!string.IsNullOrEmpty(ticket.WebOrderNO))
            {
                builder.AppendLine("网单号：" + ticket.WebOrderNO);
            }
            builder.AppendLine("时间：" + (ticket.Datetime == default(DateTime) ? DateTime.Now : ticket.Datetime).ToString("yyyy-MM-dd HH:mm:ss"));
            builder.AppendLine(divider);
            builder.AppendLine("金额：" + ticket.TotalAmount.ToString("0.00"));
            if (ticket.Discount != 0)
            {
                builder.AppendLine("优惠：" + ticket.Discount.ToString("0.00"));
            }
            if (!string.IsNullOrEmpty(ticket.Remark))
            {
                builder.AppendLine("备注：" + ticket.Remark);
            }
            builder.AppendLine(divider);
            AppPrinter.getAppPrinter().AddTicketItem(title, new TextTemp(builder.ToString()));
        }
    }
}
