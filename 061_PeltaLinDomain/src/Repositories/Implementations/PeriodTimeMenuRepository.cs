/*
 * Reads time-period menu data from the PointOfSale database. Each method builds a statement, runs
 * it on the thread's connection inside a using block, and maps the DataTable only after the
 * connection is disposed. On any exception a method logs asynchronously and returns its starting
 * value, false or an empty list, instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PeriodTimeMenuRepository : IPeriodTimeMenuRepository
    {
        /// <summary>
        /// 是否存在时段菜单
        /// </summary>
        /// <returns></returns>
        public bool IsExistPeriodTimeMenu()
        {
            // Stays false when the query fails, so an error looks the same to callers as having no
            // period menus.
            var result = false;
            // Only the row count is used, so selecting uid alone is enough.
            var select = SqlStatements.Select("uid").From("periodtimemenu");
            try
            {
                DataTable dt;
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.PointOfSale))
                {
                    dt = connection.GetDataTable(select);
                }
                result = dt.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在时段菜单失败！", ex);
            }

            return result;
        }
        public IEnumerable<PeriodTimeMenu> GetAll()
        {
            var list = new List<PeriodTimeMenu>();

            var explain = SqlStatements.Select("*").From("periodtimemenu");
            try
            {
                DataTable dt;
                using (var connection = DBThreadConnection.GetThreadConnection(Databases.PointOfSale))
                {
                    dt = connection.GetDataTable(explain);
                }

                // list is replaced only once every row has gone through CreatePeriodTimeMenu, so a
                // mapping error returns the empty list rather than partial results.
                list = dt.ToObjects(row => PeriodTimeMenu.CreatePeriodTimeMenu(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取时段菜单失败！", ex);
            }
            return list;
        }

        /// <summary>
        ///     获取隐藏产品
        /// </summary>
        /// <param name="periodTimeMenuUid"></param>
        /// <returns></returns>
        public IEnumerable<long> GetPeriodtimeMenuHideProductUids(long periodTimeMenuUid)
        {
            var list = new List<long>();
            // Lists the products hidden by one period menu. The uid is bound as a parameter, not
            // pasted into the SQL text.
            var select = SqlStatements.Select("hideProductUid").From("periodtimemenuhideproduct").Where("periodtimeMenuUid = @periodtimeMenuUid");
            try
            {
                DataTable dt;
                using (
                var connection = DBThreadConnection.GetThreadConnection(Databases.PointOfSale))
                {
                    dt = connection.GetDataTable(select, new SQLiteParameter("@periodTimeMenuUid", periodTimeMenuUid));
                }

                // Each row contributes its hideProductUid column read as a long.
                list = dt.ToObjects<long>(row => row.GetValue<long>("hideProductUid"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取时段隐藏商品失败！", ex);
            }
            return list;
        }
    }
}
