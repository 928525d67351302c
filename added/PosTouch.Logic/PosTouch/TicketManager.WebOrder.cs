using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>Marks the ticket's upload state (ticket.sentState: 0 uploaded, 1 still to upload).</summary>
        internal static bool UpdateTicketSentState(long ticketUid, int sentState)
        {
            return ObjectsContainer.GetObject<ITicketRepository>(false).UpdateTicketSentState(ticketUid, sentState);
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
            AppPrinter.getAppPrinter().AddTicketItem(title, new TextTemp(BuildSlip(title, ticket, null)));
        }

        /// <summary>
        /// The ticket's slip with its lines and payments (null: the ticket's own in posDB), as a web-order
        /// checkout prints it: subTitle, when given, stands under the title; a reprint is marked
        /// （重打）; printObtainedPoints adds the points the sale gains; orderTotalAmount, when given, is the
        /// order's amount as the platform took it; copies slips (at least one).
        /// </summary>
        internal static void TicketPrinter(string title, Ticket ticket, bool printObtainedPoints, string subTitle, bool isReprint,
            List<TicketItem> items, List<TicketPayment> payments, int copies, decimal? orderTotalAmount)
        {
            if (ticket == null)
            {
                return;
            }
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
            items = items ?? ticketRepository.GetTicketItemByTicketId(ticket.UId)?.ToList() ?? new List<TicketItem>();
            payments = payments ?? ticketRepository.GetTicketPaymentByTicketId(ticket.UId)?.ToList() ?? new List<TicketPayment>();
            var builder = new StringBuilder();
            if (!string.IsNullOrEmpty(subTitle))
            {
                builder.AppendLine(subTitle);
            }
            foreach (var item in items)
            {
                builder.AppendLine(string.Format("{0} x{1:0.###}  {2:0.00}", item.Name, item.Quantity, item.TotalAmount));
            }
            builder.AppendLine(Divider);
            foreach (var payment in payments)
            {
                builder.AppendLine(string.Format("{0}：{1:0.00}", payment.PayMethod, payment.Amount));
            }
            if (orderTotalAmount.HasValue)
            {
                builder.AppendLine("订单金额：" + orderTotalAmount.Value.ToString("0.00"));
            }
            if (printObtainedPoints && ticket.TicketGaintPoint.HasValue)
            {
                builder.AppendLine("本单积分：" + ticket.TicketGaintPoint.Value.ToString("0.##"));
            }
            var text = BuildSlip(isReprint ? title + "（重打）" : title, ticket, builder.ToString());
            for (int i = 0; i < Math.Max(1, copies); i++)
            {
                AppPrinter.getAppPrinter().AddTicketItem(title, new TextTemp(text));
            }
        }

        private static string Divider
        {
            get { return StringHelper.SubStr("-----------------------------------------------", GlobalProperty.TicketPrintSize, "", true); }
        }

        /// <summary>The slip's head (store, cashier, numbers, time), the body when given, then the amounts and remark.</summary>
        private static string BuildSlip(string title, Ticket ticket, string body)
        {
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
            builder.AppendLine(Divider);
            builder.Append(body ?? string.Empty);
            builder.AppendLine("金额：" + ticket.TotalAmount.ToString("0.00"));
            if (ticket.Discount != 0)
            {
                builder.AppendLine("优惠：" + ticket.Discount.ToString("0.00"));
            }
            if (!string.IsNullOrEmpty(ticket.Remark))
            {
                builder.AppendLine("备注：" + ticket.Remark);
            }
            builder.AppendLine(Divider);
            return builder.ToString();
        }
    }
}
