/*
 * Stores and reads three SQLite tables: product replacement history, product add history, and a
 * time-limited log of barcode replacements. Each method opens its own connection from
 * DBConnectionFactory and runs one parameterised statement. For queries, the DataTable is
 * converted to domain objects only after that connection is disposed. Failures never reach the
 * caller: the catch block logs the exception text, and the method returns its starting value, an
 * empty list for reads or false for writes. A write reports success only when at least one row is
 * affected, so an update or delete that matches nothing also returns false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Data.Common;
namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AIProductRepository : IAIProductRepository
    {
        #region 关联商品列表
        /// <summary>
        /// Returns replacement-history rows for one scanned product, most replaced first, then most
        /// recent. Because of the left join, a history row is kept when no Product row matches,
        /// since p.enable is then NULL. A row is dropped only when a matching product has enable
        /// set to something other than 1. SELECT * spans both tables, and each row is mapped
        /// through AIProductReplaceHistory.Create.
        /// </summary>
        public IEnumerable<AIProductReplaceHistory> GetAIProductReplaceHistoryList(long changeProductUid)
        {
            // The list starts empty so the caller gets an empty, non-null sequence when the query
            // or the mapping throws.
            IEnumerable<AIProductReplaceHistory> models = new List<AIProductReplaceHistory>();
            string getSql = @"SELECT * FROM AIProductReplaceHistory a left join Product p on a.productuid = p.uid WHERE (p.enable IS NULL OR p.enable == 1) and  a.changeProductUid = @changeProductUid ORDER BY a.replaceCount DESC, a.updateTime DESC";

            DataTable dt;
            try
            {
                using (var dbConn = DBConnectionFactory.Create())
                {
                    dt = dbConn.GetDataTable(getSql, new SQLiteParameter("@changeProductUid", changeProductUid));
                }
                // Mapping runs on the DataTable that is already filled, after the using block has
                // released the connection.
                models = dt.ToObjects(row => AIProductReplaceHistory.Create(row));

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据扫描商品uid获取关联商品列表时出错：" + e.ToString());
            }
            return models;
        }
        #endregion
        #region AIProductReplaceHistory增删改查
        /// <summary>
        /// Returns every history row for one exact pair of scanned product and product, newest
        /// first. Rows are mapped by the generic ToObjects converter rather than a Create factory.
        /// </summary>
        public IEnumerable<AIProductReplaceHistory> GetAIProductReplaceHistory(long changeProductUid, long productUid)
        {
            IEnumerable<AIProductReplaceHistory> models = new List<AIProductReplaceHistory>();
            string getSql = @"SELECT * FROM AIProductReplaceHistory WHERE changeProductUid = @changeProductUid AND productUid = @productUid ORDER BY updateTime DESC";
            try
            {
                DataTable dt;
                using (var dbConn = DBConnectionFactory.Create())
                {
                    dt = dbConn.GetDataTable(getSql, new SQLiteParameter("@changeProductUid", changeProductUid), new SQLiteParameter("@productUid", productUid));
                }
                models = dt.ToObjects<AIProductReplaceHistory>();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取AIProductReplaceHistory时出错：" + e.ToString());
            }
            return models;
        }
        /// <summary>
        /// Inserts a new row; uid is not written here, so its value is whatever the table assigns.
        /// Returns true when one row was written, and false when the insert affected nothing or
        /// threw and was logged.
        /// </summary>
        public bool AddAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistory)
        {
            bool bRet = false;
            try
            {

                string sql = @"INSERT INTO AIProductReplaceHistory (changeProductUid, productUid, updateTime, replaceCount)
                VALUES (@changeProductUid, @productUid, @updateTime, @replaceCount)";

                using (var conn = DBConnectionFactory.Create())
                {
                    bRet = conn.ExecuteNonQuery(sql, new SQLiteParameter("@changeProductUid", aIProductReplaceHistory.ChangeProductUid),
                         new SQLiteParameter("@productUid", aIProductReplaceHistory.ProductUid),
                         new SQLiteParameter("@updateTime", aIProductReplaceHistory.UpdateTime),
                         new SQLiteParameter("@replaceCount", aIProductReplaceHistory.ReplaceCount)) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增替换历史时出错：" + e.ToString());
            }
            return bRet;
        }
        /// <summary>
        /// Overwrites all four data columns of the row identified by Uid. A Uid that matches no row
        /// returns false with nothing logged, the same result as a failure.
        /// </summary>
        public bool UpdateAIProductReplaceHistory(AIProductReplaceHistory aIProductReplaceHistory)
        {
            bool bRet = false;
            try
            {
                string updateSql = @"UPDATE AIProductReplaceHistory SET changeProductUid = @changeProductUid, productUid = @productUid, updateTime = @updateTime, replaceCount = @replaceCount  WHERE uid = @uid";
                using (var conn = DBConnectionFactory.Create())
                {
                    bRet = conn.ExecuteNonQuery(updateSql,
                       new SQLiteParameter("@changeProductUid", aIProductReplaceHistory.ChangeProductUid),
                       new SQLiteParameter("@productUid", aIProductReplaceHistory.ProductUid),
                         new SQLiteParameter("@updateTime", aIProductReplaceHistory.UpdateTime),
                         new SQLiteParameter("@replaceCount", aIProductReplaceHistory.ReplaceCount),
                       new SQLiteParameter("@uid", aIProductReplaceHistory.Uid)) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新商品替换历史列表时出错：" + e.ToString());
            }
            return bRet;
        }
        #endregion

        #region AIProductAddHistory增删改查

        /// <summary>
        /// Returns up to 10 non-custom rows, highest addCount first, with ties broken by newest
        /// updateTime. Rows whose isCustom is NULL are excluded too, because NULL != 1 is not true
        /// in SQL.
        /// </summary>
        public IEnumerable<AIProductAddHistory> GetAIProductAddHistoryList()
        {
            IEnumerable<AIProductAddHistory> models = new List<AIProductAddHistory>();
            string getSql = @"SELECT * FROM AIProductAddHistory Where  isCustom!=1 ORDER BY addCount DESC ,updateTime DESC LIMIT 10";
            try
            {
                DataTable dt;

                using (var dbConn = DBConnectionFactory.Create())
                {
                    dt = dbConn.GetDataTable(getSql);
                }
                models = dt.ToObjects<AIProductAddHistory>();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取添加商品列表时出错：" + e.ToString());
            }
            return models;
        }
        /// <summary>
        /// Returns up to 10 custom rows (isCustom = 1), ordered by descending uid rather than by
        /// count, so the highest uids come first.
        /// </summary>
        public IEnumerable<AIProductAddHistory> GetCustomAIProductAddHistoryList()
        {
            IEnumerable<AIProductAddHistory> models = new List<AIProductAddHistory>();
            string getSql = @"SELECT * FROM AIProductAddHistory where isCustom=1 ORDER BY uid DESC LIMIT 10";
            try
            {
                DataTable dt;

                using (var dbConn = DBConnectionFactory.Create())
                {
                    dt = dbConn.GetDataTable(getSql);
                }
                models = dt.ToObjects<AIProductAddHistory>();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取添加商品列表时出错：" + e.ToString());
            }
            return models;
        }
        /// <summary>
        /// Returns at most three rows for one product, in the same order as the non-custom list;
        /// custom and non-custom rows are both included.
        /// </summary>
        public IEnumerable<AIProductAddHistory> GetAIProductAddHistory(long productUid)
        {
            IEnumerable<AIProductAddHistory> models = new List<AIProductAddHistory>();
            string getSql = @"SELECT * FROM AIProductAddHistory WHERE productUid = @productUid  ORDER BY addCount DESC ,updateTime DESC LIMIT 3";
            try
            {
                DataTable dt;
                using (var dbConn = DBConnectionFactory.Create())
                {
                    dt = dbConn.GetDataTable(getSql, new SQLiteParameter("@productUid", productUid));
                }
                models = dt.ToObjects<AIProductAddHistory>();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取添加商品时出错：" + e.ToString());
            }
            return models;
        }
        /// <summary>
        /// The insert writes isCustom, and the update below never changes it, so the flag is fixed
        /// when the row is created.
        /// </summary>
        public bool AddAIProductAddHistory(AIProductAddHistory aIProductAddHistory)
        {
            bool bRet = false;
            try
            {

                string sql = @"INSERT INTO AIProductAddHistory (addCount, productUid, updateTime,isCustom) VALUES (@addCount, @productUid, @updateTime,@isCustom)";

                using (var conn = DBConnectionFactory.Create())
                {
                    bRet = conn.ExecuteNonQuery(sql, new SQLiteParameter("@addCount", aIProductAddHistory.AddCount),
                         new SQLiteParameter("@productUid", aIProductAddHistory.ProductUid),
                         new SQLiteParameter("@updateTime", aIProductAddHistory.UpdateTime),
                         new SQLiteParameter("@isCustom", aIProductAddHistory.IsCustom)
                         ) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增添加历史时出错：" + e.ToString());
            }
            return bRet;
        }
        /// <summary>
        /// Updates addCount, productUid and updateTime by uid. isCustom is not in the SET list, so
        /// it keeps the value it was inserted with. A uid with no row returns false.
        /// </summary>
        public bool UpdateAIProductAddHistory(AIProductAddHistory aIProductAddHistory)
        {
            bool bRet = false;
            try
            {

                string updateSql = @"UPDATE AIProductAddHistory SET addCount = @addCount, productUid = @productUid, updateTime = @updateTime WHERE uid = @uid";
                using (var conn = DBConnectionFactory.Create())
                {
                    bRet = conn.ExecuteNonQuery(updateSql,
                       new SQLiteParameter("@addCount", aIProductAddHistory.AddCount),
                       new SQLiteParameter("@productUid", aIProductAddHistory.ProductUid),
                         new SQLiteParameter("@updateTime", aIProductAddHistory.UpdateTime),
                       new SQLiteParameter("@uid", aIProductAddHistory.Uid)
                       ) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新商品添加历史列表时出错：" + e.ToString());
            }
            return bRet;
        }
        /// <summary>
        /// Removes every add-history row for the product, custom or not. Returns false when there
        /// was nothing to delete, as well as on a logged error.
        /// </summary>
        public bool DelAIProductAddHistory(long productUid)
        {
            bool bRet = false;
            try
            {

                string updateSql = @"delete from AIProductAddHistory where productUid = @productUid";
                using (var conn = DBConnectionFactory.Create())
                {
                    bRet = conn.ExecuteNonQuery(updateSql,
                       new SQLiteParameter("@productUid", productUid)
                       ) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除商品添加历史列表时出错DelAIProductAddHistory：" + e.ToString());
            }
            return bRet;
        }
        #endregion

        #region AIProductReplaceDetailHistory增删改查
        /// <summary>
        /// 获取近三天的
        /// </summary>
        public IEnumerable<AIProductReplaceDetailHistory> GetAIProductReplaceDetailHistoryList(int day)
        {
            IEnumerable<AIProductReplaceDetailHistory> models = new List<AIProductReplaceDetailHistory>();
            // The cutoff is midnight at the start of the current day, moved back by |day| days,
            // using SQLite's 'now', which is UTC. For day = 3 the modifier becomes '-3 day', so
            // rows created after midnight three days ago are returned. abs makes -3 behave like 3,
            // and the strict comparison excludes a row stamped exactly at the cutoff.
            string getSql = @"SELECT * FROM AIProductReplaceDetailHistory WHERE  CreateTime > datetime('now', 'start of day', '-' || abs(@day) || ' day')  ORDER BY CreateTime DESC";

            DataTable dt;
            try
            {
                using (var dbConn = DBConnectionFactory.Create())
                {
                    dt = dbConn.GetDataTable(getSql, new SQLiteParameter("@day", day));
                }
                // Rows are mapped one by one by AIProductReplaceDetailHistory.Create and stay
                // ordered newest first.
                models = dt.ToObjects(row => AIProductReplaceDetailHistory.Create(row));

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取AIProductReplaceDetailHistory时出错：" + e.ToString());
            }
            return models;
        }
        /// <summary>
        /// 添加
        /// </summary>
        public bool AddAIProductReplaceDetailHistory(AIProductReplaceDetailHistory model)
        {
            bool bRet = false;
            try
            {

                // Unlike the other inserts in this class, Uid is written from the model rather
                // than left out.
                string sql = @"INSERT INTO AIProductReplaceDetailHistory (Uid, Barcode, BarcodeScore, ReplaceBarcode, ReplaceBarcodeScore, CreateTime)
                VALUES (@Uid, @Barcode, @BarcodeScore, @ReplaceBarcode, @ReplaceBarcodeScore, @CreateTime)";

                using (var conn = DBConnectionFactory.Create())
                {
                    bRet = conn.ExecuteNonQuery(sql, new SQLiteParameter("@Uid", model.Uid),
                        new SQLiteParameter("@Barcode", model.Barcode),
                        new SQLiteParameter("@BarcodeScore", model.BarcodeScore),
                        new SQLiteParameter("@ReplaceBarcode", model.ReplaceBarcode),
                        new SQLiteParameter("@ReplaceBarcodeScore", model.ReplaceBarcodeScore),
                        new SQLiteParameter("@CreateTime", model.CreateTime)
                        ) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增AddAIProductReplaceDetailHistory替换历史时出错：" + e.ToString());
            }
            return bRet;
        }
        /// <summary>
        /// 删除
        /// </summary>
        public bool DelAIProductReplaceDetailHistory(int day)
        {
            bool bRet = false;
            try
            {

                // The cutoff is measured from the current moment, not from the start of the day as
                // in the query above. With day = 7, rows whose CreateTime is earlier than now
                // minus seven days are deleted.
                string updateSql = $@"delete from AIProductReplaceDetailHistory where datetime('now', '-{day} days') > CreateTime";
                using (var conn = DBConnectionFactory.Create())
                {
                    // Returns false both when no row was old enough to delete and when the
                    // statement threw.
                    bRet = conn.ExecuteNonQuery(updateSql
                       ) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除DelAIProductReplaceDetailHistory出错：" + e.ToString());
            }
            return bRet;
        }

        #endregion
    }
}
