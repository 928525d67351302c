/*
 * Reads and inserts ticketExt rows that link a ticket uid to an fjInvoiceNo. Each call opens and
 * disposes its own connection from DBConnectionFactory. The lookup logs errors and returns null,
 * while the insert logs only the exception message and rethrows.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class TicketExtRepository : ITicketExtRepository
    {
        /// <summary>
        /// 查询发经发票信息
        /// </summary>
        /// <param name="ticketUid"></param>
        /// <returns></returns>
        public TicketExt GetTicketExtByTicketUid(long ticketUid)
        {
            TicketExt ret = new TicketExt();
            try
            {
                string sql = "SELECT * FROM ticketExt WHERE ticketUid = @ticketUid";

                DataTable dt = null;
                using (var work = DBConnectionFactory.Create())
                {
                    dt = work.GetDataTable(sql,
                        new SQLiteParameter("@ticketUid", ticketUid));
                }
                // LINQ FirstOrDefault gives null when no row has this ticketUid, so a null result
                // means either "not found" or a caught error.
                return dt.ToObjects<TicketExt>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// 添加发经发票信息
        /// </summary>
        /// <param name="ticketExt">ticketExt对象</param>
        /// <returns></returns>
        public bool AddTicketExt(TicketExt ticketExt)
        {
            bool isSuccess = false;

            // A null argument returns false without touching the database.
            if (ticketExt == null)
            {
                return isSuccess;
            }

            // This is a plain INSERT rather than REPLACE. Whether a second row for the same
            // ticketUid is refused depends on the table's constraints, and a refusal arrives here
            // as an exception.
            string sql = @"INSERT INTO ticketExt (ticketUid, fjInvoiceNo) VALUES (@ticketUid, @fjInvoiceNo)";

            try
            {
                var paras = new SQLiteParameter[] {
                    new SQLiteParameter("@ticketUid", ticketExt.TicketUid),
                    new SQLiteParameter("@fjInvoiceNo", ticketExt.FjInvoiceNo)
                   };

                using (var work = DBConnectionFactory.Create())
                {
                    // True only if the insert affected at least one row.
                    isSuccess = work.ExecuteNonQuery(sql, paras) > 0;
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }

            return isSuccess;
        }
    }
}
