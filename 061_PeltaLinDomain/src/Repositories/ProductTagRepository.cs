/*
 * Reads product tag data from the default SQLite database: all tag groups, a paged list of one
 * group's tags, the tags mapped to a product (optionally limited to one group name), and a
 * product's tag ids. Tags link to products through the productTagMapping table and to groups
 * through groupUid. Failures are logged, after which some methods return null and others an empty
 * list, so callers must handle both. Tag-id lookups are also placed in MemoryCache.Default for
 * thirty minutes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.Caching;

namespace PeltaLin.Domain.Repositories
{
    public class ProductTagRepository : IProductTagRepository
    {
        #region IProductTagRepository 成员

        public IEnumerable<ProductTagGroup> GetAllProductTagGroup()
        {
            string sql = " SELECT * FROM productTagGroup";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = conn.GetDataTable(sql);
                }
                // Each row is built by ProductTagGroup.Create. Any exception makes the method
                // return null rather than an empty sequence.
                return dt.ToObjects<ProductTagGroup>(ProductTagGroup.Create);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有productTagGroup时出错：" + ex.ToString());
                return null;
            }
        }

        public List<ProductTag> GetProductTag(string groupUid, int offsetSize, int pageSize, out int recordCount)
        {
            var result = new List<ProductTag>();
            // The count query is derived from this same select through ToCount, so the page and
            // the total share the groupUid filter.
            var select = SqlStatements.Select("*").From("productTag").Where("groupUid = @groupUid").OrderBy("orderIndex", true);
            // The out parameter is assigned before the try, so it still has a value, 0, when the
            // query throws.
            recordCount = 0;
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Domain.Objects.Databases.Default))
                {
                    // The page query and its count query run on one connection, and recordCount is
                    // filled through the out argument.
                    dt = conn.GetPageDatasWithOffset(
                        select.ToSql(),
                        select.ToCount().ToSql(),
                        offsetSize,
                        pageSize,
                        out recordCount,
                        new SQLiteParameter("@groupUid", groupUid));
                }
                result = dt.ToObjects<ProductTag>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetProductTag时出错：" + ex.ToString());
            }
            return result;
        }

        public List<ProductTag> GetProductTagsByProductUid(long productUid)
        {
            try
            {
                // Joins tags to the mapping table implicitly. No match gives an empty list, while
                // an error gives null.
                string sql = @"SELECT pt.* FROM productTag pt,productTagMapping pm WHERE pm.productTagUid = pt.uid AND pm.productUid = @productUid";
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Domain.Objects.Databases.Default))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                }
                return dt.ToObjects<ProductTag>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return null;
            }
        }

        public List<ProductTag> GetProductTagsByProductUidAndGroupName(long productUid, string groupName)
        {
            try
            {
                // Adds the group table to the join and keeps only tags whose group name equals
                // groupName exactly.
                string sql = @"SELECT pt.* FROM productTag pt,productTagMapping pm,productTagGroup pg 
                            WHERE pm.productTagUid = pt.uid AND pt.groupUid = pg.uid AND pm.productUid = @productUid AND pg.name = @groupName";
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Domain.Objects.Databases.Default))
                {
                    dt = conn.GetDataTable(sql,
                        new SQLiteParameter("@productUid", productUid),
                        new SQLiteParameter("@groupName", groupName));
                }
                return dt.ToObjects<ProductTag>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return null;
            }

        }

        /// <summary>
        /// 根据商品的uid获取商品的标签id
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public List<long> GetTagIdByProductUId(long productUId)
        {
            List<long> tagIds = new List<long>();
            // The key is the method name followed by the uid, e.g. uid 42 gives
            // "GetTagIdByProductUId42".
            string memoryKey = string.Format("GetTagIdByProductUId{0}", productUId);
            var cache = MemoryCache.Default;
            var forProducts = cache.Get(memoryKey);

            if (forProducts == null || !(forProducts is List<long?>))
            {
                var sql = "SELECT productTagUid FROM productTagMapping WHERE productUid = @productUid";
                try
                {
                    DataTable dt;
                    // Unlike the other reads in this file, this query goes through
                    // DBThreadConnection rather than DBConnectionFactory.
                    using (var conn = DBThreadConnection.GetThreadConnection(Databases.Default, 1000))
                    {
                        dt = conn.GetDataTable(sql, new SQLiteParameter("@productUid", productUId));
                    }
                    // Each row's productTagUid column becomes one long in the list.
                    tagIds = dt.ToObjects<long>(o => o.GetValue<long>("productTagUid", 0, null, null));
                    if (tagIds != null)
                    {

                        // The entry uses an absolute UTC expiry thirty minutes from now.
                        // MemoryCache.Add leaves an existing entry with the same key in place.
                        var dateTime = DateTimeOffset.UtcNow.AddMinutes(30);

                        cache.Add(memoryKey, tagIds, dateTime);
                    }
                }
                catch (System.Data.SQLite.SQLiteException ex)
                {
                    // Only SQLiteException is caught. On that path tagIds remains the empty list
                    // created at the start.
                    LoggerFactory.GetLogger().ErrorAsync("查询商品标签ID时出错：" + ex.ToString());
                }
            }
            else
            {
                tagIds = forProducts as List<long>;
            }
            return tagIds;

        }
        #endregion
    }
}
