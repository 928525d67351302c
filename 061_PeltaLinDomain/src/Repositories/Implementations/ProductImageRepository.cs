/*
 * Reads cover images for products and SPUs from the Pos SQLite database. Each method opens its own
 * connection from DBConnectionFactory, loads a DataTable, disposes the connection, and then maps
 * the rows to objects. Any exception is logged, and the method returns null, so callers must
 * handle a null result.
 */
using System.Data.Common;
using PeltaLin.Domain.Objects;
using System.Linq;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using System.Data;
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductImageRepository : IProductImageRepository
    {
        public ProductImage GetDefaultProductImageByProductId(long productUId)
        {
            // Only rows with isCover = 1 qualify. There is no ORDER BY, so if a product has
            // several cover rows, "limit 1" returns whichever one SQLite yields first.
            var sql = "SELECT * FROM productImage WHERE productUId = @productUId AND isCover = 1 limit 1";
            try
            {
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.Pos))
                {
                    // The id is bound as a named SQLite parameter rather than spliced into the SQL
                    // text.
                    dt = connection.GetDataTable(sql, new SQLiteParameter("@productUId", productUId));
                }
                // The connection is already disposed here, so the mapping works only on the
                // in-memory table.
                return dt.FirstOrDefault<ProductImage>();
            }
            catch (Exception ex)
            {
                // The log call is not awaited; control falls through to the null return below.
                LoggerFactory.GetLogger().ErrorAsync("获取ProductImage时出错：" + ex.ToString());
            }
            return null;
        }


        /// <summary>
        /// 获取商品默认图片
        /// </summary>
        /// <param name="productUIds">商品产品ID的集合</param>
        public IEnumerable<ProductImage> GetProductImageByProductIds(long[] productUIds)
        {
            var sql = "SELECT * FROM productImage WHERE productUId in ({0}) AND isCover = 1";
            try
            {
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.Pos))
                {
                    // The ids are rendered as numbers and joined with commas into the IN list, so
                    // [3, 7] becomes "in (3,7)". Unlike the single-row lookups, this query has no
                    // limit, so a product with two cover rows appears twice.
                    dt = connection.GetDataTable(string.Format(sql, string.Join(",", productUIds.Select(o => o.ToString()).ToArray())));
                }
                // Every column is mapped explicitly, so a new column in productImage must also be
                // added here.
                var result = dt.ToObjects<ProductImage>(row => new ProductImage
                    {
                        barcode = row.GetValue<string>("barcode"),
                        createdDatetime = row.GetValue<DateTime>("createdDatetime"),
                        isCover = row.GetValue<Int32>("isCover"),
                        isReview = row.GetValue<long>("isReview"),
                        path = row.GetValue<string>("path"),
                        productName = row.GetValue<string>("productName"),
                        productUId = row.GetValue<long>("productUId"),
                        uId = row.GetValue<long>("uId"),
                        updatedDatetime = row.GetValue<DateTime>("updatedDatetime"),
                        userId = row.GetValue<long>("userId")

                    }, true);

                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取ProductImage时出错：" + ex.ToString());
            }
            return null;
        }


        /// <summary>
        /// 根据spu获取图片URL
        /// </summary>
        public ProductSpuImage GetImagePathBySpu(string spu)
        {
            // The same cover-only, one-row rule applies, keyed by spu in the productSpuImage
            // table.
            var sql = "SELECT * FROM productSpuImage WHERE spu = @spu AND isCover = 1 limit 1";
            try
            {
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.Pos))
                {
                    dt = connection.GetDataTable(sql, new SQLiteParameter("@spu", spu));
                }
                return dt.FirstOrDefault<ProductSpuImage>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取productSpuImage时出错：" + ex.ToString());
            }
            return null;
        }
    }
}
