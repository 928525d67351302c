/*
 * Stores and queries best-before windows for product batches in the productBestBeforeForBatch
 * table. Each row ties a productBatchUid to a beforeDateTime and an afterDateTime. The queries
 * compare those times with DateTime.Now and join ProductBatch so that only batches with stock
 * above zero count. Writes go through one unit of work per call and deletes through a plain
 * connection. Errors are logged and turned into false, null or an empty result, although which
 * exceptions are caught differs from method to method.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{

    public class ProductBestBeforeForBatchRepository : IProductBestBeforeForBatchRepository
    {
        #region 添加商品批次最佳赏味期

        /// <summary>
        /// 添加商品批次最佳赏味期
        /// </summary>
        public bool AddOrUpdateProductBestBeforeForBatch(IEnumerable<ProductBestBeforeForBatch> productBestBeforeForBatchs)
        {
            try
            {
                // Null or empty input returns false before any connection is opened.
                if (productBestBeforeForBatchs == null || productBestBeforeForBatchs.Count() == 0) return false;
                // A single upsert with productBatchUid as its conflict column is built once and
                // reused with fresh parameters for each item.
                var sSql = SqlStatements.InsertOrUpdate("productBestBeforeForBatch").Columns("productBatchUid, beforeDateTime, afterDateTime,productUid")
                    .Values("@productBatchUid, @beforeDateTime, @afterDateTime,@productUid")
                    .Conflict("productBatchUid").ToSql();
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.PointOfSale))
                {
                    foreach (var item in productBestBeforeForBatchs)
                    {
                        var cmdParms = new[]{
                            new SQLiteParameter("@productBatchUid", item.productBatchUid),
                            new SQLiteParameter("@beforeDateTime",  item.beforeDateTime),
                            new SQLiteParameter("@afterDateTime",   item.afterDateTime),
                            new SQLiteParameter("@productUid",   item.productUid)
                         };
                        unitOfWork.ExecuteCommand(sSql, cmdParms);
                    }
                    // The method returns whatever SaveChanges reports after every item has been
                    // passed to the unit of work.
                    return unitOfWork.SaveChanges();
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("Key_新增商品批次最佳赏味期记录失败:", "Full", defaultText: "新增商品批次最佳赏味期记录失败:{0}"), ex.ToString());
            }
            return false;
        }
        #endregion
        #region 删除商品批次最佳赏味期

        /// <summary>
        /// 删除商品批次最佳赏味期
        /// </summary>
        public bool DeleteProductBestBeforeForBatchForProductUid(long productUid)
        {
            try
            {
                // True only when at least one row for the product was deleted, so deleting nothing
                // also gives false. An error is logged by the inner catch, rethrown, logged again
                // by the outer catch and ends as false.
                var returnValue = false;
                var sql = "DELETE from productBestBeforeForBatch WHERE productUid = @productUid";
                try
                {
                    using (var connection = DBConnectionFactory.Create(Databases.PointOfSale))
                    {
                        returnValue = connection.ExecuteNonQuery(sql, new SQLiteParameter("@productUid", productUid)) > 0;
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    throw ex;
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("Key_删除商品批次最佳赏味期记录失败:", "Full", defaultText: "删除商品批次最佳赏味期记录失败:{0}"), ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// 删除一个批次的最佳赏味期
        /// </summary>
        public bool DeleteProductBestBeforeForBatchForBatchUid(long productBatchUid)
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.PointOfSale))
                {
                    // Same rule per batch: true only if a row with that productBatchUid existed
                    // and was deleted.
                    return connection.ExecuteNonQuery("DELETE from productBestBeforeForBatch WHERE productBatchUid = @productBatchUid", new SQLiteParameter("@productBatchUid", productBatchUid)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("Key_删除商品批次最佳赏味期记录失败:", "Full", defaultText: "删除商品批次最佳赏味期记录失败:{0}"), ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// 删除所有商品批次最佳赏味期
        /// </summary>
        public bool DeleteAllProductBestBeforeForBatch()
        {
            try
            {
                var returnValue = false;
                var sql = "DELETE from productBestBeforeForBatch";
                try
                {
                    using (var connection = DBConnectionFactory.Create(Databases.PointOfSale))
                    {
                        // True only when the table held at least one row before the delete.
                        returnValue = connection.ExecuteNonQuery(sql) > 0;
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    throw ex;
                }

                return returnValue;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("Key_删除商品批次最佳赏味期记录失败:", "Full", defaultText: "删除商品批次最佳赏味期记录失败:{0}"), ex.ToString());
            }
            return false;
        }

        #endregion
        #region 查询出类型的商品Uid

        /// <summary>
        /// 查询出类型的商品Uid 
        /// </summary>
        public IEnumerable<long> GetProductBestBeforeForBatch(int type)
        {
            try
            {
                // Selects productUid for windows whose batch is enabled and in stock. There is no
                // DISTINCT, so a product with several matching batches appears once per batch.
                var select = SqlStatements.Select("a.productUid").From("productBestBeforeForBatch a")
                   .LeftOuterJoin("ProductBatch p", "a.productBatchUid=p.uid")
                   .Where("p.enabled=1").Where("p.currentStock>0");
                // Type 0 passes the condition beforeDateTime < now <= afterDateTime; any other
                // type passes afterDateTime < now. For example, with before at 10:00 and after at
                // 18:00, a time of 12:00 fits type 0 and 19:00 fits the other branch.
                if (type == 0)
                    select.Where("a.beforeDateTime<@dateTime").Where("a.afterDateTime>=@dateTime");
                else
                    select.Where("a.afterDateTime<@dateTime");
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.PointOfSale))
                {
                    // @dateTime is bound once to DateTime.Now and shared by both time conditions.
                    dt = connection.GetDataTable(select, new SQLiteParameter("@dateTime", DateTime.Now));
                }

                var productUids = dt.ToObjects(row => row.GetValue<long>("productUid")).ToList();
                return productUids;

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync(LocalizeExtensions.Localize("Key_查询商品批次最佳赏味期记录失败:", "Full", defaultText: "查询商品批次最佳赏味期记录失败:{0}"), ex.ToString());
            }
            // Reached only after an error, so callers get null here rather than an empty sequence.
            return null;
        }
        #endregion
        #region 根据类型查询商品

        /// <summary>
        /// 根据类型查询商品
        /// </summary>
        public IEnumerable<Product> GetProductBestsByUids(IEnumerable<long> uids, int type, int pageNum, int pageSize, out int count)
        {
            try
            {
                // Produces one row per productUid, with currentStock summed over that product's
                // in-stock batches. A product must be enabled and not hidden from the e-shop, and
                // it must have an empty attribute5 or attribute7 = 1.
                var select = SqlStatements
                .Select(@"DISTINCT p.uid AS k,sum(pb.currentStock) as currentStock,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath")
                    .From("productBestBeforeForBatch pr")
                    .LeftOuterJoin(new TableClause("ProductBatch pb"), "pr.productBatchUid=pb.uId ")
                    .LeftOuterJoin(new TableClause("product p"), "p.uId = pb.productUid ")
                    .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                    .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                    .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                    .Where(@"(p.enable IS NULL OR p.enable == 1)
                AND ifnull(o.hideFromEShop, 0) <> 1
                AND((p.attribute5 IS NULL OR p.attribute5 = '')
                OR(p.attribute5 IS NOT NULL AND p.attribute7 = 1))")
                    .Where("p.uid in (" + string.Join(",", uids) + ")")
                    .Where("pb.currentStock>0")
                    .GroupBy("pr.productUid");


                // Type 1 passes the in-window condition and type 2 the past-afterDateTime
                // condition; any other type passes no date condition.
                if (type == 1)
                    select.Where("pr.beforeDateTime<@dateTime").Where("pr.afterDateTime>=@dateTime");
                else if (type == 2)
                    select.Where("pr.afterDateTime<@dateTime");
                // The count wraps the full grouped SQL as a subquery, so it counts grouped
                // products rather than batch rows; GetPageDatas hands it back through count.
                var selectCount = SqlStatements.Select("count(*)")
                .From("(" + select.ToSql() + ")");
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.PointOfSale))
                {
                    dt = connection.GetPageDatas(select, selectCount, pageNum, pageSize, out count, new SQLiteParameter("@dateTime", DateTime.Now));
                }
                var products = new List<Product>();
                foreach (DataRow row in dt.Rows)
                {
                    var product = Product.CreateProduct(row);
                    // A NULL stock sum falls back to 0, and every product is tagged with the
                    // requested type as its BatchStockState.
                    product.BatchStock = row.GetNullableValue<decimal>("currentStock") ?? 0;
                    product.BatchStockState = type;
                    products.Add(product);
                }
                return products;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex.ToString());
                // Only SQLiteException is caught here; the out parameter must still be assigned,
                // so count is set to 0 alongside an empty array.
                count = 0;
                return new Product[] { };
            }
        }
        #endregion

        public IEnumerable<ProductBestBeforeForBatch> GetProductBestBeforeForBatchs()
        {
            try
            {
                // Returns every window row whose batch is enabled and in stock, with that batch's
                // currentStock added to the row's columns for CreateProductBestBeforeForBatch. A
                // SQLite error yields null.
                var select = SqlStatements.Select("p.*,pb.currentStock").From("productBestBeforeForBatch p").LeftOuterJoin("ProductBatch pb", "p.productBatchUid=pb.uid").Where("pb.enabled=1").Where("pb.currentStock>0");
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.PointOfSale))
                {
                    dt = connection.GetDataTable(select);
                }

                var productBestBeforeForBatchs = dt.ToObjects(o => ProductBestBeforeForBatch.CreateProductBestBeforeForBatch(o)).ToList();
                return productBestBeforeForBatchs;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex.ToString());
                return null;
            }
        }
    }
}
