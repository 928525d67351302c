using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.ReportModule.ViewModels.DailySummary
{
    /// <summary>
    /// The figures of the daily summary (held in no part; DailySummaryViewModel shows them): the tickets
    /// saved in the till database between the start and the end of the day's business. Reversed and hung
    /// tickets are not sales; refund tickets count apart and take their amount off the net sales; the
    /// payments of the counted tickets are summed per pay method.
    /// </summary>
    public class DailySummaryReport
    {
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }

        public int SaleCount { get; private set; }
        public decimal SaleAmount { get; private set; }
        public int RefundCount { get; private set; }
        public decimal RefundAmount { get; private set; }

        /// <summary>
        /// Sales less refunds (refund tickets carry a negative or a positive amount; both are taken off).
        /// </summary>
        public decimal NetAmount { get { return SaleAmount - RefundAmount; } }

        /// <summary>
        /// Pay method name and the amount taken with it (refunds included, as stored).
        /// </summary>
        public List<KeyValuePair<string, decimal>> Payments { get; private set; } = new List<KeyValuePair<string, decimal>>();

        public static DailySummaryReport Load(DateTime startDate, DateTime endDate)
        {
            var report = new DailySummaryReport { StartDate = startDate, EndDate = endDate };
            const string counted = " FROM ticket t WHERE t.datetime >= @start AND t.datetime <= @end AND IFNULL(t.reversed, 0) = 0 AND IFNULL(t.isHangOrder, 0) = 0";
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                var tickets = conn.GetDataTable("SELECT IFNULL(t.refund, 0) AS refund, COUNT(*) AS n, IFNULL(SUM(t.totalAmount), 0) AS amount" + counted + " GROUP BY IFNULL(t.refund, 0)", Range(startDate, endDate));
                foreach (DataRow row in tickets.Rows)
                {
                    int n = Convert.ToInt32(row["n"]);
                    decimal amount = Convert.ToDecimal(row["amount"]);
                    if (Convert.ToInt32(row["refund"]) == 0)
                    {
                        report.SaleCount = n;
                        report.SaleAmount = amount;
                    }
                    else
                    {
                        report.RefundCount = n;
                        report.RefundAmount = Math.Abs(amount);
                    }
                }
                var payments = conn.GetDataTable("SELECT p.payMethod AS payMethod, SUM(p.amount) AS amount FROM ticketPayment p WHERE p.ticketUId IN (SELECT t.uId" + counted + ") GROUP BY p.payMethod ORDER BY MIN(p.payMethodCode)", Range(startDate, endDate));
                report.Payments = payments.Rows.Cast<DataRow>()
                    .Select(row => new KeyValuePair<string, decimal>(Convert.ToString(row["payMethod"]), Convert.ToDecimal(row["amount"])))
                    .ToList();
            }
            return report;
        }

        private static SQLiteParameter[] Range(DateTime startDate, DateTime endDate)
        {
            return new[] { new SQLiteParameter("@start", startDate), new SQLiteParameter("@end", endDate) };
        }

        /// <summary>
        /// The lines the daily summary window lists.
        /// </summary>
        public List<DailySummaryDetail> ToDetails()
        {
            return new List<DailySummaryDetail>
            {
                new DailySummaryDetail("营业时间".Localize(), StartDate.ToString("yyyy-MM-dd HH:mm") + " ～ " + EndDate.ToString("yyyy-MM-dd HH:mm")),
                new DailySummaryDetail("销售单数".Localize(), SaleCount.ToString()),
                new DailySummaryDetail("销售金额".Localize(), SaleAmount.ToString("0.00")),
                new DailySummaryDetail("退货单数".Localize(), RefundCount.ToString()),
                new DailySummaryDetail("退货金额".Localize(), RefundAmount.ToString("0.00")),
                new DailySummaryDetail("净销售额".Localize(), NetAmount.ToString("0.00")),
                new DailySummaryDetail("支付汇总".Localize(), Payments.Select(p => new DailySummaryDetail(p.Key, p.Value.ToString("0.00"))).ToList()),
            };
        }
    }
}
