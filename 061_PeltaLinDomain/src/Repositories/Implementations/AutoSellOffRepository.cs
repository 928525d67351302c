/*
 * Keeps the autoSellOff table of the main SQLite database, one row per product UID with a quantity
 * and update time. Add upserts items through a unit of work, Delete removes rows by a list of
 * product UIDs, and GetAll reads every row through a per-thread connection. Exceptions are logged
 * and turn into false or an empty list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class AutoSellOffRepository : IAutoSellOffRepository
    {
        #region Add
        /// <summary>
        /// 新增自动沽清商品
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public bool Add(IEnumerable<AutoSellOffItem> items)
        {
            var result = false;

            // A null sequence returns false without opening a connection.
            if (items == null) return result;

            // REPLACE inserts a new row or, when the row conflicts on a unique key, deletes the
            // old row and inserts this one.
            var sql = @"REPLACE INTO autoSellOff (productUid, quantity, updateDateTime) VALUES (@productUid, @quantity, @updateDateTime)";
            try
            {
                using (var conn = DBConnectionFactory.CreateUintOfWork(Databases.Main))
                {
                    foreach (var item in items)
                    {
                        conn.ExecuteCommand(sql, new SQLiteParameter("@productUid", item.ProductUid),
                            new SQLiteParameter("@quantity", item.Quantity),
                            new SQLiteParameter("@updateDateTime", item.UpdateDateTime)
                        );
                        // SaveChanges is called once per item and overwrites result each time, so
                        // the returned value reflects only the last item; an empty sequence leaves
                        // it false.
                        result = conn.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception type is caught here, and the method then returns whatever result
                // held at that point.
                LoggerFactory.GetLogger().ErrorAsync("新增自动沽清商品出错：" + ex.ToString());
            }

            return result;
        }
        #endregion

        #region Delete
        /// <summary>
        /// 删除自动沽清商品
        /// </summary>
        /// <param name="productUids"></param>
        /// <returns></returns>
        public bool Delete(IEnumerable<long> productUids)
        {
            var result = false;

            if (productUids == null) return result;

            // The ids are long values joined with commas, so { 3, 5 } yields "IN (3,5)".
            var sql = "DELETE FROM autoSellOff WHERE productUid IN (" + string.Join(",", productUids) + ") ";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // True only when at least one matching row was removed.
                    result = conn.ExecuteNonQuery(sql) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除自动沽清商品出错", ex);
            }

            return result;
        }
        #endregion

        #region GetAll
        /// <summary>
        /// 查询所有自动估清商品
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AutoSellOffItem> GetAll()
        {
            var result = new List<AutoSellOffItem>();
            var sql = "SELECT * FROM autoSellOff";
            try
            {
                System.Data.DataTable dt;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Main, 1000))
                {
                    dt = conn.GetDataTable(sql);
                }
                // Each row is converted by AutoSellOffItem.Create; if the query or mapping throws,
                // the empty list created above is returned.
                result = dt.ToObjects(row => AutoSellOffItem.Create(row));
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取自动沽清商品出错：" + e.ToString());
            }

            return result;
        }
        #endregion
    }
}
