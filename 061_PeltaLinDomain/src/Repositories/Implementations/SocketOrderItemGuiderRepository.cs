/*
 * Persists the sales guider list attached to a socket order item in the SocketOrderItemGuider
 * table. A single record is written directly over a connection, and a collection is written
 * through an ISqliteUnitOfWork. The lookup reads the first row for an item id. Both writes use
 * REPLACE, so a row that conflicts with a unique key is replaced instead of rejected. Failures are
 * logged and become false or a fallback record, except that the single-record write catches only
 * SQLiteException.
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
    public class SocketOrderItemGuiderRepository : ISocketOrderItemGuiderRepository
    {
        /// <summary>
        /// 新增导购员记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddOrUpdateSocketOrderItemGuider(SocketOrderItemGuider model)
        {
            // Stays false when the statement affects no rows or when a SQLiteException is caught.
            bool result = false;
            string sql = "Replace INTO SocketOrderItemGuider (SocketOrderItemId,saleGuiderList) VALUES (@SocketOrderItemId,@saleGuiderList)";

            try
            {
                var paras = new SQLiteParameter[]
                {
                    new SQLiteParameter("@SocketOrderItemId",model.SocketOrderItemId),
                    new SQLiteParameter("@saleGuiderList",model.saleGuiderList)
                };

                using (var work = DBConnectionFactory.Create())
                {
                    result = work.ExecuteNonQuery(sql, paras) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增AddSocketOrderItemGuider记录失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns what SaveChanges reports, and an empty collection still calls it. Any exception,
        /// including one from a null collection, is logged and gives false.
        /// </summary>
        public bool AddOrUpdateSocketOrderItemGuider(IEnumerable<SocketOrderItemGuider> SocketOrderItemGuiderList)
        {

            try
            {
                string sql = "Replace INTO  SocketOrderItemGuider (SocketOrderItemId,saleGuiderList) VALUES (@SocketOrderItemId,@saleGuiderList);";
                using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork())
                {
                    foreach (var item in SocketOrderItemGuiderList)
                    {
                        work.ExecuteCommand(sql, new SQLiteParameter("@SocketOrderItemId", item.SocketOrderItemId),
                                                    new SQLiteParameter("@saleGuiderList", item.saleGuiderList)
                                                    );
                    }
                    return work.SaveChanges();

                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }

        public SocketOrderItemGuider GetSocketOrderItemGuiderBySocketOrderItemId(long socketOrderItemId)
        {

            // This blank instance is what callers get when the query throws, so an error returns
            // an empty record rather than null.
            SocketOrderItemGuider record = new SocketOrderItemGuider();

            string sql = "SELECT * FROM SocketOrderItemGuider where SocketOrderItemId=@socketOrderItemId ";

            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@SocketOrderItemId",socketOrderItemId)
            };
            try
            {
                DataTable dt = null;
                using (var work = DBConnectionFactory.Create())
                {
                    dt =  work.GetDataTable(sql, parameters);
                }

                // On success the fallback is replaced by the first mapped row for this id; further
                // rows are ignored.
                record = dt.FirstOrDefault<SocketOrderItemGuider>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetSocketOrderItemGuiderBySocketOrderItemId时出错：" + ex.ToString());
            }

            return record;
        }
    }
}
