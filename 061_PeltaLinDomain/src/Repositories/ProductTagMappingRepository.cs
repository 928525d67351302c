/*
 * Reads product tags, and the products mapped to them, from the local SQLite database. Each query
 * gets a connection in a using block, fills a DataTable with parameterised SQL, disposes the
 * connection, and then maps the rows to ProductTag objects or to product uids. Most methods catch
 * any exception and log it asynchronously. The paged lookup then returns an empty list and the
 * others return null, so callers must handle null. The name-based group check looks up the group's
 * uid first and then delegates to the uid overload.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories
{
    public class ProductTagMappingRepository : IProductTagMappingRepository
    {
        /// <summary>
        /// Returns one page of a group's tags, ordered by orderIndex ascending. recordCount
        /// receives the total from a count query derived from the same statement, so callers can
        /// work out how many pages there are.
        /// </summary>
        public List<ProductTag> GetProductTag(string groupUid, int offsetSize, int pageSize, out int recordCount)
        {
            // Set before the try, so a failed query returns an empty list rather than null.
            List<ProductTag> productCategories = new List<ProductTag>();
            var sql =
              SqlStatements
                .Select("*")
                .From("productTag")
                .Where("groupUid = @groupUid")
                .OrderBy("orderIndex", ascending: true);

            // An out parameter must be assigned on every path, so if the connection cannot be
            // created the caller sees 0.
            recordCount = 0;
            try
            {
                DataTable dt;
                using (var dbConnection = DBConnectionFactory.Create(Databases.Local))
                {
                    dt =
                       dbConnection
                         .GetPageDatasWithOffset(sql.ToSql(), sql.ToCount().ToSql(), offsetSize, pageSize, out recordCount,
                                  new SQLiteParameter("@groupUid", groupUid));
                }

                // The DataTable is disconnected, so mapping its rows needs no open connection.
                productCategories = dt.ToObjects<ProductTag>().ToList();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetProductTag时出错：" + e.ToString());
            }
            return productCategories;
        }

        /// <summary>
        /// 根据商品id获取所有Tag
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        public List<ProductTag> GetProductTagsByProductUid(long productUid)
        {
            try
            {

                // This implicit inner join yields one row per mapping of the product. A product
                // with no tags gives an empty list.
                string sql = "SELECT pt.* FROM productTag pt,productTagMapping pm WHERE pm.productTagUid = pt.uid AND pm.productUid = @productUid";

                DataTable dt;
                using (var dbConnection = DBConnectionFactory.Create(Databases.Local))
                {
                    dt =
                       dbConnection
                         .GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                }

                return dt.ToObjects<ProductTag>().ToList();

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());

                // Null marks a failure, unlike the empty list returned for a product without tags.
                return null;
            }
        }

        public List<ProductTag> GetProductTagsByProductUidAndGroupName(long productUid, string groupName)
        {
            try
            {

                // The join keeps only the product's tags whose group has this name. If several
                // groups share the name, tags from all of them match.
                string sql = "SELECT pt.* FROM productTag pt,productTagMapping pm,productTagGroup pg " +
                    " WHERE pm.productTagUid = pt.uid AND pt.groupUid = pg.uid AND pm.productUid = @productUid AND pg.name = @groupName";

                DataTable dt;
                using (var dbConnection = DBConnectionFactory.Create(Databases.Local))
                {
                    dt =
                       dbConnection
                         .GetDataTable(sql, new SQLiteParameter("@productUid", productUid), new SQLiteParameter("@groupName", groupName));
                }

                return dt.ToObjects<ProductTag>().ToList();

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());

                return null;
            }
        }

        /// <summary>
        /// 根据组名检查商品是否包含在该组里：返回包含在该组的商品Uid
        /// </summary>
        /// <param name="productUids"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public IEnumerable<long> CheckProductInTagGroup(long[] productUids, string groupName)
        {

            DataTable dt;
            // This overload has no try/catch, so errors in the name lookup reach the caller, while
            // errors in the delegated query are logged there.
            using (var dbConnection = DBThreadConnection.GetThreadConnection(Databases.Local))
            {

                dt = dbConnection.GetDataTable("select pg.uid from productTagGroup pg where pg.name = @groupName",
                         new SQLiteParameter("@groupName", groupName));

                // The uid is taken from the first matching group row and passed unchanged to the
                // uid overload.
                long groupUid = dt.FirstOrDefault(row => row.GetValue<long>("uid"));

                return CheckProductInTagGroup(productUids, groupUid);
            }
        }

        /// <summary>
        /// 根据组uid检查商品是否包含在该组里：返回包含在该组的商品Uid
        /// </summary>
        /// <param name="productUids"></param>
        /// <param name="groupUid"></param>
        /// <returns></returns>
        public IEnumerable<long> CheckProductInTagGroup(long[] productUids, long groupUid)
        {
            try
            {

                // The uids are joined into the IN list as plain numbers, so {3, 7} becomes "in
                // (3,7)". A product mapped to several tags of the group comes back once per tag.
                string sql = "SELECT pm.productUid FROM productTag pt,productTagMapping pm " +
                " WHERE pm.productTagUid = pt.uid AND pt.groupUid =@groupUid AND pm.productUid in (" + string.Join(",", productUids) + ")";

                DataTable dt;

                using (var dbConnection = DBThreadConnection.GetThreadConnection(Databases.Local))
                {

                    dt = dbConnection.GetDataTable(sql,
                         new SQLiteParameter("@groupUid", groupUid));
                }

                // Each row contributes its productUid, so duplicates from multiple tag mappings
                // are kept.
                return dt.ToObjects<long>(row => row.GetValue<long>("productUid"));

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());

                return null;
            }
        }

        public IEnumerable<long> GetProductUidsInTagGroup(string groupName, string productTagName)
        {
            try
            {

                // Both tag name and group name must match in the WHERE clause, which discards rows
                // where a left join found no tag or group. The query therefore behaves like inner
                // joins and returns the product uid of every matching mapping.
                string sql = @"select * from productTagMapping a
                                left join productTag b on b.uid = a.productTagUid
                                left join productTagGroup c on c.uid = b.groupUid
                                where b.name = @productTagName and c.name = @groupName";

                DataTable dt;
                using (var db = DBThreadConnection.GetThreadConnection(Databases.Local))
                {
                    dt = db.GetDataTable(sql, new SQLiteParameter("@groupName", groupName),
                        new SQLiteParameter("@productTagName", productTagName));
                }
                return dt.ToObjects<long>(t => t.GetValue<long>("productUid"));
            }
            catch (Exception e)
            {
                //异常只打日志，其他操作不受影响
                LoggerFactory.GetLogger().ErrorAsync("GetProductUidsInTagGroup出错：", e);
                return null;
            }
        }
    }
}
