/*
 * Keeps the local cashierResults table, one row per cashier login record, in SQLite through
 * DBHelper. Rows become CashierResult objects through dbReader, which skips NULL columns. Objects
 * are written back by ModifyCashierResult with the parameters built by setParam, so the UPDATE
 * text and setParam must keep the same eleven names. The read queries compare logoutTime with
 * loginTime: a smaller logoutTime marks a cashier's current record, and a larger one marks a
 * finished record that GetCashierResultForNotSent can return. Most methods log a SQLiteException
 * and return a default, but log and rethrow any other exception.
 */
using System;
using System.Collections.Generic;

using System.Data.SQLite;

using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.DAL
{
    static class CashierResultService
    {
        #region 公司内部调用

        internal static bool DeleteCashierResultById(long id)
        {
            // Stays false when no row has this id or when a SQLiteException was logged. Any other
            // exception is logged and rethrown to the caller.
            bool ret = false;

            string sql = @"DELETE from cashierResults WHERE Id = @Id";

            try
            {
                SQLiteParameter[] param = new SQLiteParameter[1];
                param[0] = new SQLiteParameter("@id", id);
                ret = DBHelper.ExecuteCommand(sql, param) > 0;
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除收银员CashierResult记录时失败：" + ex.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除收银员CashierResult记录时失败（Exception）：" + ex.ToString());
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// 删除交接班的最新的前3条之外的交接班记录；
        /// </summary>
        public static int DeleteMoreCashierResult(int delCount)
        {
            int ret = 0;

            // LIMIT 3, @DelCount skips the three rows with the latest loginTime and selects up to
            // delCount of the next ones, so those three always survive. Example: with 10 rows and
            // delCount 5, the 4th to 8th newest are deleted, leaving 5. In SQLite a negative limit
            // means no upper bound, so a negative delCount removes all but the newest three.
            string sql = @"DELETE FROM CashierResults WHERE id IN (SELECT id FROM CashierResults ORDER BY loginTime DESC LIMIT 3, @DelCount)";

            try
            {
                SQLiteParameter[] param = new SQLiteParameter[1];
                param[0] = new SQLiteParameter("@DelCount", delCount);
                // Returns the number of rows removed. Every exception, not only SQLiteException,
                // is logged and gives 0.
                ret = DBHelper.ExecuteCommand(sql, param);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return ret;
        }
        /// <summary>
        /// 修改收银员CashierResult记录
        /// </summary>
        internal static bool ModifyCashierResult(CashierResult cashierResult)
        {
            // A null record counts as success without touching the database.
            if (cashierResult == null) return true;
            bool ret = false;

            // Every listed column is overwritten from the object, matched by id, so the caller
            // must pass a fully filled record. Properties left at their defaults are written as
            // those defaults.
            string sql = @"UPDATE cashierResults SET
cashierUId = @cashierUId,
loginTime = @loginTime,
logoutTime = @logoutTime,
revolvingAmount = @revolvingAmount,
sent = @sent,
startSent = @startSent,
hashangover = @hashangover,
cashierHandOverReportUid=@cashierHandOverReportUid,
cashierInputAmount = @cashierInputAmount,
receivableAmount = @receivableAmount
WHERE id = @id";

            try
            {
                SQLiteParameter[] param = setParam(cashierResult);
                // True only if a row with cashierResult.Id existed and was updated.
                ret = DBHelper.ExecuteCommand(sql, param) > 0;
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("修改收银员CashierResult记录时失败：" + ex.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("修改收银员CashierResult记录时失败（Exception）：" + ex.ToString());
                throw ex;
            }

            return ret;
        }

        internal static CashierResult GetCurrentCashierResultByCashierId(long cashierId)
        {
            CashierResult ret = null;
            // A row whose logoutTime is earlier than its loginTime is taken as the cashier's
            // current record, and null is returned when none match. With no ORDER BY, which row is
            // read first is not fixed if several match.
            string sql = @"SELECT * FROM cashierResults WHERE cashierUId = @CashierUId AND logoutTime < loginTime";
            try
            {
                using (var reader = DBHelper.GetReader(sql, new SQLiteParameter("@CashierUId", cashierId)))
                {
                    if (reader.Read())
                    {
                        ret = dbReader(reader);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取当前收银员考勤信息是出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取当前收银员考勤信息是出错(Exception)：" + ex.ToString());
                throw ex;
            }
            return ret;
        }

        /// <summary>
        /// 获取没有提交的交接班记录
        /// </summary>
        internal static List<CashierResult> GetCashierResultForNotSent()
        {
            List<CashierResult> list = new List<CashierResult>();
            // Picks records not yet sent (sent 0 or NULL) whose logoutTime is later than
            // loginTime, oldest logout first. A row with equal times matches neither this query
            // nor GetCurrentCashierResultByCashierId.
            string sql = @"SELECT * FROM cashierResults WHERE (sent = 0 OR sent IS NULL) AND logoutTime > loginTime order by logoutTime";
            try
            {
                using (var reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        list.Add(dbReader(reader));
                    }
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取未提交的交接班数据时出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取未提交的交接班数据时出错(Exception)：" + ex.ToString());
                throw ex;
            }

            return list;
        }
        #endregion

        #region 内部方法

        private static CashierResult dbReader(DBThreadDataReader reader)
        {
            // Each column is copied only when it is not DBNull, so a NULL leaves that property at
            // the value a new CashierResult holds.
            CashierResult ret = new CashierResult();
            if (DBNull.Value != reader["id"])
            {
                ret.Id = Convert.ToInt64(reader["id"]);
            }
            if (DBNull.Value != reader["cashierUId"])
            {
                ret.CashierUId = Convert.ToInt64(reader["cashierUId"]);
            }
            if (DBNull.Value != reader["loginTime"])
            {
                ret.LoginTime = Convert.ToDateTime(reader["loginTime"]);
            }
            if (DBNull.Value != reader["logoutTime"])
            {
                ret.LogoutTime = Convert.ToDateTime(reader["logoutTime"]);
            }
            if (DBNull.Value != reader["revolvingAmount"])
            {
                ret.RevolvingAmount = Convert.ToDecimal(reader["revolvingAmount"]);
            }
            if (DBNull.Value != reader["sent"])
            {
                ret.Sent = Convert.ToBoolean(reader["sent"]);
            }
            if (DBNull.Value != reader["startSent"])
            {
                ret.StartSent = Convert.ToBoolean(reader["startSent"]);
            }
            if (DBNull.Value != reader["hashangover"])
            {
                ret.Hashangover = Convert.ToBoolean(reader["hashangover"]);
            }
            if (DBNull.Value != reader["cashierHandOverReportUid"])
            {
                ret.CashierHandOverReportUid = Convert.ToInt64(reader["cashierHandOverReportUid"]);
            }
            if (DBNull.Value != reader["cashierInputAmount"])
            {
                ret.CashierInputAmount = Convert.ToDecimal(reader["cashierInputAmount"]);
            }
            if (DBNull.Value != reader["receivableAmount"])
            {
                ret.ReceivableAmount = Convert.ToDecimal(reader["receivableAmount"]);
            }
            return ret;
        }

        private static SQLiteParameter[] setParam(CashierResult cashierResult)
        {
            // Parameter names must match those in ModifyCashierResult's UPDATE: @id feeds the
            // WHERE clause and the other ten feed the SET list.
            return new SQLiteParameter[]{
                new SQLiteParameter("@id", cashierResult.Id),
                new SQLiteParameter("@cashierUId", cashierResult.CashierUId),
                new SQLiteParameter("@loginTime", cashierResult.LoginTime),
                new SQLiteParameter("@logoutTime", cashierResult.LogoutTime),
                new SQLiteParameter("@revolvingAmount", cashierResult.RevolvingAmount),
                new SQLiteParameter("@sent", cashierResult.Sent),
                new SQLiteParameter("@startSent", cashierResult.StartSent),
                new SQLiteParameter("@hashangover", cashierResult.Hashangover),
                new SQLiteParameter("@cashierHandOverReportUid",cashierResult.CashierHandOverReportUid),
                new SQLiteParameter("@cashierInputAmount",cashierResult.CashierInputAmount),
                new SQLiteParameter("@receivableAmount",cashierResult.ReceivableAmount)
            };
        }
        #endregion
    }
}
