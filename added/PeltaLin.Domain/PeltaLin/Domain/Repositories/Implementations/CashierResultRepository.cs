/*
 * Every statement opens its own connection to the Cashier database through DBConnectionFactory and
 * disposes it before returning. Reads map each column by name into a CashierResult. Add and Modify
 * share the private Execute, which binds all eleven properties under fixed parameter names, so
 * both SQL texts must keep using exactly those names. Failures are logged and then thrown on to
 * the caller instead of being turned into a false result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The cashier's shift records (the cashierResults table 033's CashierResultService names, one column per
    /// CashierResult property): a record is added at each sign-in and the latest one opens the hand-over
    /// report's window.
    /// Held in no part: written from ICashierResultRepository's callers (CashierServices, the
    /// report services, the device-binding notice).
    /// </summary>
    public class CashierResultRepository : ICashierResultRepository
    {
        /// <summary>
        /// The column list for the INSERT, in the same order as its VALUES placeholders.
        /// </summary>
        private const string Columns = "id, cashierUId, loginTime, logoutTime, revolvingAmount, cashierInputAmount, receivableAmount, sent, startSent, hashangover, cashierHandOverReportUid";

        public CashierResult GetLastCashierResultByCashierId(long cashierId)
        {
            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    // Sorting by loginTime descending with LIMIT 1 picks the most recent shift of
                    // that cashier.
                    dt = conn.GetDataTable("SELECT * FROM cashierResults WHERE cashierUId = @cashierUId ORDER BY loginTime DESC LIMIT 1",
                        new SQLiteParameter("@cashierUId", cashierId));
                }
                // Returns null when the cashier has no row. cashierInputAmount is read as
                // nullable, so a shift whose amount was never entered stays null rather than
                // becoming 0.
                return dt.ToObjects<CashierResult>(row => new CashierResult
                {
                    Id = row.GetValue<long>("id"),
                    CashierUId = row.GetValue<long>("cashierUId"),
                    LoginTime = row.GetValue<DateTime>("loginTime"),
                    LogoutTime = row.GetValue<DateTime>("logoutTime"),
                    RevolvingAmount = row.GetValue<decimal>("revolvingAmount"),
                    CashierInputAmount = row.GetNullableValue<decimal>("cashierInputAmount"),
                    ReceivableAmount = row.GetValue<decimal>("receivableAmount"),
                    Sent = row.GetValue<bool>("sent"),
                    StartSent = row.GetValue<bool>("startSent"),
                    Hashangover = row.GetValue<bool>("hashangover"),
                    CashierHandOverReportUid = row.GetValue<long>("cashierHandOverReportUid")
                }).FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银员交班记录失败：" + ex.ToString());
                throw ex;
            }
        }

        public bool Add(CashierResult cashierResult)
        {
            // The id is supplied by the caller and inserted explicitly, not generated here.
            return Execute("INSERT INTO cashierResults (" + Columns + ") VALUES (@id, @cashierUId, @loginTime, @logoutTime, @revolvingAmount, @cashierInputAmount, @receivableAmount, @sent, @startSent, @hashangover, @cashierHandOverReportUid)", cashierResult);
        }

        public bool Modify(CashierResult cashierResult)
        {
            // The row is matched on id and every other column is overwritten. The result is false
            // when no row has that id.
            return Execute("UPDATE cashierResults SET cashierUId = @cashierUId, loginTime = @loginTime, logoutTime = @logoutTime, revolvingAmount = @revolvingAmount, cashierInputAmount = @cashierInputAmount, receivableAmount = @receivableAmount, sent = @sent, startSent = @startSent, hashangover = @hashangover, cashierHandOverReportUid = @cashierHandOverReportUid WHERE id = @id", cashierResult);
        }

        public bool DeleteById(long id)
        {
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    // True only when a row with that id existed and was removed.
                    return conn.ExecuteNonQuery("DELETE FROM cashierResults WHERE id = @id", new SQLiteParameter("@id", id)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Shared by Add and Modify: both SQL texts name the same eleven parameters, and the result
        /// is true when at least one row changed.
        /// </summary>
        private static bool Execute(string sql, CashierResult r)
        {
            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Cashier))
                {
                    return conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@id", r.Id),
                        new SQLiteParameter("@cashierUId", r.CashierUId),
                        new SQLiteParameter("@loginTime", r.LoginTime),
                        new SQLiteParameter("@logoutTime", r.LogoutTime),
                        new SQLiteParameter("@revolvingAmount", r.RevolvingAmount),
                        new SQLiteParameter("@cashierInputAmount", (object)r.CashierInputAmount ?? DBNull.Value),
                        new SQLiteParameter("@receivableAmount", r.ReceivableAmount),
                        new SQLiteParameter("@sent", r.Sent),
                        new SQLiteParameter("@startSent", r.StartSent),
                        new SQLiteParameter("@hashangover", r.Hashangover),
                        new SQLiteParameter("@cashierHandOverReportUid", r.CashierHandOverReportUid)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
    }
}
