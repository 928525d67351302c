/*
 * Reads a checkout ticket's payment records from the PosCheckout SQLite database and maps each row
 * to a domain object. Every method opens a connection only long enough to fill a DataTable, then
 * converts the rows with ToObjects, using a default value for each column. A caught query error is
 * logged asynchronously and replaced by an empty result, so callers see the same result for a
 * failure as for a ticket with no payments. The date-range method also throws before querying if
 * the range is inverted.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;


namespace PeltaLin.Domain.Repositories.Implementations
{
    public class TicketPaymentRepository : ITicketPaymentRepository
    {
        public IEnumerable<PrepaidCardCost> GetPrepaidCardCostByTicketUId(long ticketUId)
        {
            // Nothing is ever added to this list; it is only the empty fallback returned after an
            // error has been logged.
            List<PrepaidCardCost> costList = new List<PrepaidCardCost>();
            string sql = "SELECT * FROM prepaidCardCost WHERE ticketUid = @TicketUId";
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    // The connection is disposed as soon as the table is filled, so the mapping
                    // below works on the detached DataTable.
                    table = conn.GetDataTable(sql, new SQLiteParameter("@TicketUId", ticketUId));
                }

                // The numeric fields default to 0 when a value is missing, but balance is read as
                // a nullable decimal, so an unknown balance is kept apart from a zero balance.
                return table.ToObjects<PrepaidCardCost>(row => new PrepaidCardCost()
                {
                    id = row.GetValue("id", 0L),
                    amount = row.GetValue("amount", 0m),
                    prepaidCardUid = row.GetValue("prepaidCardUid", 0L),
                    ticketUid = row.GetValue("ticketUid", 0L),
                    balance = row.GetNullableValue<decimal>("balance"),
                    CardNo = row.GetValue<string>("cardNO"),
                    ScanCode = row.GetValue<string>("scanCode")

                });
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询预付卡支付信息时出错：" + e.ToString());
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询预付卡支付信息时出错(Exception)：" + e.ToString());
            }

            // Reached only after a caught exception has been logged.
            return costList;
        }

        public IEnumerable<ShoppingCardCost> GetShoppingCardCostByTicketUId(long ticketUId)
        {
            List<ShoppingCardCost> costList = new List<ShoppingCardCost>();
            string sql = "SELECT * FROM shoppingCardCost WHERE ticketUId = @TicketUId";
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    table = conn.GetDataTable(sql, new SQLiteParameter("@TicketUId", ticketUId));
                }

                // ShoppingCardUId is filled from the shoppingCardRuleUId column, not from a column
                // of the same name.
                return table.ToObjects<ShoppingCardCost>(row => new ShoppingCardCost()
                {
                    Id = row.GetValue("id", 0L),
                    Amount = row.GetValue("amount", 0m),
                    ShoppingCardUId = row.GetValue("shoppingCardRuleUId", 0L),
                    TicketUId = row.GetValue("ticketUId", 0L)
                });
            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询购物卡支付信息时出错：" + e.ToString());
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询购物卡支付信息时出错(Exception)：" + e.ToString());
            }

            return costList;
        }
        public IEnumerable<TicketPayment> GetTicketPaymentsByTicketUId(long ticketUId)
        {
            // The left join keeps payments that have no matching unionPayResult row; for those
            // rows the joined columns come back empty to TicketPayment.Create.
            string sql = "SELECT * FROM ticketPayment tp left join unionPayResult dr on tp.PaymentId==dr.TicketPaymentUid WHERE ticketUId = @ticketUId ";
            try
            {
                DataTable tb;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    tb = conn.GetDataTable(sql, new SQLiteParameter("@ticketUId", ticketUId));
                }

                return tb.ToObjects<TicketPayment>(row => TicketPayment.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询单据支付方式：" + ex.ToString());
            }
            // An empty array is the fallback after an error has been logged.
            return new TicketPayment[] { };
        }

        public IEnumerable<int> GetTicketPaymentMethodCodes(DateTime startTime, DateTime endTime)
        {
            // Equal start and end times are accepted, and both bounds are inclusive because the
            // subquery uses >= and <=.
            if (endTime < startTime)
            {
                throw new ArgumentException("结束时间不能早已开始时间");
            }
            // One code is returned for each payment row, not each distinct code: two tickets paid
            // the same way in the range yield that code twice. ticketUID is selected but not
            // mapped.
            string sql = "SELECT ticketUID,payMethodCode FROM ticketPayment WHERE ticketUID IN (SELECT uId FROM ticket WHERE datetime>=@startTime AND datetime<=@endTime) " +
                "And payMethodCode IS NOT NULL";
            try
            {
                DataTable tb;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    tb = conn.GetDataTable(sql, new SQLiteParameter("@startTime", startTime), new SQLiteParameter("@endTime", endTime));
                }

                // Null codes are already filtered out in SQL, so the default of 0 applies only if
                // a value cannot be read.
                return tb.ToObjects<int>(row => row.GetValue("payMethodCode", 0));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询指定日期范围内的单据支付方式：" + ex.ToString());
            }
            return new List<int>();
        }
    }
}
