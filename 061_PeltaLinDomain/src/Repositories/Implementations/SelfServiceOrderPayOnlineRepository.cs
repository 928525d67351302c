/*
 * Stores and reads rows of the selfServiceOrderPayOnline table, which record online payments tied
 * to a pending order together with a completion flag. Each method opens its own connection to the
 * PeltaLinDb database inside a using block, runs one parameterized statement, and closes the
 * connection before returning. Add writes a row with whatever IsComplete value the caller sets.
 * Complete or CompleteByPendingOrderUid later mark rows complete, and GetUnCompleteOrder lists the
 * rows whose flag is still 0. No method lets a database exception escape: each one logs the error
 * and returns its default value.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class SelfServiceOrderPayOnlineRepository : ISelfServiceOrderPayOnlineRepository
    {
        /// <summary>
        /// Inserts one row with all eleven columns taken from the given object. Returns true only
        /// when the insert reports at least one affected row, and false after logging if the
        /// statement throws.
        /// </summary>
        public bool Add(SelfServiceOrderPayOnline selfServiceOrderPayOnline) 
        {
            bool result = false;

            string sql = @"INSERT INTO selfServiceOrderPayOnline (uid, pendingOrderUid, payMethodCode, payAmount, dateTime, payTime, localOrderNo, externalOrderNo, customerUid, itemBatchs, isComplete) 
                VALUES (@uid, @pendingOrderUid, @payMethodCode, @payAmount, @dateTime, @payTime, @localOrderNo, @externalOrderNo, @customerUid, @itemBatchs, @isComplete)";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb)) 
                {
                    // The affected-row count from ExecuteNonQuery becomes the result. A successful
                    // single-row INSERT affects one row, so a count of 0 leaves the result false.
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@uid",selfServiceOrderPayOnline.Uid),
                            new SQLiteParameter("@pendingOrderUid",selfServiceOrderPayOnline.PendingOrderUid),
                            new SQLiteParameter("@payMethodCode",selfServiceOrderPayOnline.PayMethodCode),
                            new SQLiteParameter("@payAmount",selfServiceOrderPayOnline.PayAmount),
                            new SQLiteParameter("@dateTime",selfServiceOrderPayOnline.DateTime),
                            new SQLiteParameter("@payTime",selfServiceOrderPayOnline.PayTime),
                            new SQLiteParameter("@localOrderNo",selfServiceOrderPayOnline.LocalOrderNo),
                            new SQLiteParameter("@externalOrderNo",selfServiceOrderPayOnline.ExternalOrderNo),
                            new SQLiteParameter("@customerUid",selfServiceOrderPayOnline.CustomerUid),
                            new SQLiteParameter("@itemBatchs", selfServiceOrderPayOnline.ItemBatchs),
                            new SQLiteParameter("@isComplete",selfServiceOrderPayOnline.IsComplete)) > 0;
                }
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "添加SelfServiceOrderPayOnline时出错：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns the first row whose pendingOrderUid matches. If several rows share that value,
        /// which one comes first depends on the row order SQLite returns.
        /// </summary>
        public SelfServiceOrderPayOnline GetByPendingOrderUid(long pendingOrderUid)
        {
            // The caller gets this empty object back only when the query throws. A query with no
            // match replaces it with null from FirstOrDefault.
            SelfServiceOrderPayOnline model = new SelfServiceOrderPayOnline();
            string sql = @"SELECT * FROM selfServiceOrderPayOnline WHERE pendingOrderUid = @pendingOrderUid";

            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@pendingOrderUid", pendingOrderUid));
                }

                // Mapping runs after the connection is disposed, on the DataTable that was already
                // filled.
                model = dt.ToObjects<SelfServiceOrderPayOnline>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "根据pendingOrderUid获取SelfServiceOrderPayOnline时出错：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// Lists every row whose isComplete is 0. A failed query returns the empty list created
        /// below, not null.
        /// </summary>
        public IEnumerable<SelfServiceOrderPayOnline> GetUnCompleteOrder()
        {
            IEnumerable<SelfServiceOrderPayOnline> model = new List<SelfServiceOrderPayOnline>();
            string sql = @"SELECT * FROM selfServiceOrderPayOnline WHERE isComplete = 0";

            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dt = conn.GetDataTable(sql);
                }

                model = dt.ToObjects<SelfServiceOrderPayOnline>();
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "获取未完成SelfServiceOrderPayOnlines时出错：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// Marks one row complete by its uid. Returns false when no row has that uid (0 rows
        /// affected) or when the update throws.
        /// </summary>
        public bool Complete(long uid) 
        {
            bool result = false;
            string sql = @"UPDATE selfServiceOrderPayOnline SET isComplete = 1 WHERE uid = @uid";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@uid", uid)) > 0;
                }
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "selfServiceOrderPayOnline更新完成状态时出错：" + ex.ToString());
            }

            return result;
        }
        /// <summary>
        /// Marks complete every row carrying the given pendingOrderUid, so one call closes all
        /// payment rows for that pending order. Returns true when at least one row changed.
        /// </summary>
        public bool CompleteByPendingOrderUid(long pendingOrderUid)
        {
            bool result = false;
            string sql = @"UPDATE selfServiceOrderPayOnline SET isComplete = 1 WHERE pendingOrderUid = @pendingOrderUid";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@pendingOrderUid", pendingOrderUid)) > 0;
                }
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "根据pendingOrderUid更新selfServiceOrderPayOnline完成状态时出错：" + ex.ToString());
            }

            return result;
        }
    }
}
