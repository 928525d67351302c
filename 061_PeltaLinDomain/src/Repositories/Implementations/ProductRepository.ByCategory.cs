/*
 * Reads a category's products from SQLite for sale screens and for the edit screen, and caches
 * each product's tax fee rate in memory. The tax lookup and the cache reset both lock
 * taxFeeRatesCacheSyncState, so a reset never interleaves with a lookup that is filling the
 * dictionary. Each category query first builds a WHERE string in a StringBuilder, then left-joins
 * price, ordering, image, option, promotion and common-attribute tables, and groups the rows by
 * barcode. It opens a short-lived connection from DBConnectionFactory and maps each row with
 * Product.CreateProduct. It then passes the list to stock helpers that must run after the mapping.
 * On a SQLiteException each query logs the error and returns an empty array; the paged versions
 * also report a count of 0.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System;
using PeltaLin.Infrastructure.Data;
using System.Data.SQLite;
using System.Text;
using System.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class ProductRepository : IProductRepository, ICacheable
    {
        /// <summary>
        /// Returns the highest tax percent among the tags mapped to the product, or null when none
        /// apply. Results are cached per product until RefreshTaxFeeRateCache swaps the dictionary.
        /// </summary>
        public decimal? GetTaxFeeRateByProductUId(long productUId)
        {
            // The 0 never reaches the caller. TryGetValue sets value to null on a miss, so a query
            // that throws makes the method return null.
            decimal? value = 0;
            // The lock is held across the database query. Concurrent callers wait, and a product
            // is never queried twice at the same moment.
            lock (taxFeeRatesCacheSyncState)
            {
                // This copies the current dictionary reference. RefreshTaxFeeRateCache replaces
                // that reference only under the same lock, so the copy stays current for the whole
                // block.
                var taxFeeRates = taxFeeRatesCache;
                // Keys are the decimal text of the id; for example, product 1001 is stored under
                // "1001".
                if (!taxFeeRates.TryGetValue(productUId.ToString(), out value))
                {
                    // MAX with no GROUP BY always yields one row. A product whose tags carry 5 and
                    // 8 gets 8. A product with no mapped tag gets a single row whose taxFee is
                    // null.
                    string sql = @"select max(p.taxPercent) as taxFee from productTagExt p left join productTagMapping pm on pm.productTagUid = p.productTagUid where pm.productUid = @productUid";
                    try
                    {
                        DataTable dt;
                        using (var db = DBConnectionFactory.Create())
                        {
                            // The connection is disposed before the rows are read; only the
                            // DataTable outlives it.
                            dt = db.GetDataTable(sql, new SQLiteParameter("@productUid", productUId));
                        }

                        value = dt.FirstOrDefault(row => row.GetNullableValue<decimal>("taxFee"), true);
                        // A null result is cached as well, so a product without a tax tag is not
                        // queried again until the cache is refreshed.
                        taxFeeRates[productUId.ToString()] = value;
                    }
                    catch (SQLiteException ex)
                    {
                        // Nothing is cached on failure, so the next call for the same product runs
                        // the query again.
                        LoggerFactory.GetLogger().ErrorAsync("查询商品标签ID时出错：" + ex.ToString());
                    }
                }

            }
            return value;
        }

        public void RefreshTaxFeeRateCache()
        {
            lock (taxFeeRatesCacheSyncState)
            {
                // A new empty dictionary makes every product miss on its next lookup. That lookup
                // then re-reads its rate from the database.
                taxFeeRatesCache = new Dictionary<string, decimal?>();
            }
        }

        /// <summary>
        /// 查询分类下的所有商品
        /// </summary>
        /// <param name="categoryUId">分类ID</param>
        /// <param name="sqlCondition">sql条件句</param>
        public IEnumerable<Product> GetProductsWithCategoryForSale(long categoryUId, string sqlCondition = "")
        {
            // Returns every matching product in the category without paging. Rows are ordered by
            // category order, then product order or name, then creation time.
            try
            {
                StringBuilder sqlWhereExpression = new StringBuilder();
                // A product with no enable value counts as enabled.
                sqlWhereExpression.Append(" (p.enable IS NULL OR p.enable == 1) ");
                sqlWhereExpression.Append(" AND p.categoryUId = @categoryUId ");
                // A product with no option row counts as not hidden, because of the ifnull default
                // 0.
                sqlWhereExpression.Append(" AND ifnull(o.hideFromEShop, 0) <> 1 ");
                if (PosClientContext.IsUseMultiColorSize)
                {
                    // Keeps single products (attribute5 empty), rows with attribute7 = 1, and one
                    // uid per attribute5 value among rows with attribute8 = 1. SQLite takes that
                    // uid from an arbitrary row of each group.
                    sqlWhereExpression.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)  OR (p.uid in (select uid from product pp where pp.attribute8 = 1 group by pp.attribute5))) ");
                }
                else
                {
                    sqlWhereExpression.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)) ");
                }
                // Keeps products with no pass-product promotion. Also keeps products whose
                // promotion and pass product are both enabled, shown in RShop (shown when the flag
                // is null), and not past limitEndDateTime in local time. An empty end date counts
                // as no expiry.
                sqlWhereExpression.Append(" AND (IFNULL(p2.uid, 0) == 0 OR (p2.enable = 1 AND p3.enable = 1 AND ifnull(p3.showInRShop, 1) = 1 AND ( (DATETIME('now', 'localtime') < p3.limitEndDateTime) OR (p3.limitEndDateTime IS NULL)))) ");
                // The condition is appended directly after the closing parentheses, so it must
                // start with its own connector, such as " AND ...".
                if (!string.IsNullOrEmpty(sqlCondition)) sqlWhereExpression.Append(sqlCondition);
                // GROUP BY p.barcode collapses products that share a barcode into one row.
                // timePrice is the preset price only while the current local time falls inside its
                // begin and end window, and is null otherwise.
                global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement psql = SqlStatements.Select("DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath"
                                                                   + ", c.price timePrice"
                                                                   + ", min(p.Series) minSeries")
                .From("product p")
                .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId")
                .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                .Where(sqlWhereExpression.ToString(), false)
                .GroupBy(new global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.GroupByClause("p.barcode"), false);
                var countSql = SqlStatements.Select("count(*)")
                    .From("(" + psql.ToSql() + ")");
                // Ordering is applied here, on the full list, because this overload has no paging
                // step.
                psql = psql.OrderBy("ifnull(co.categoryOrder, p.categoryuid),ifnull(o.productOrder, p.name),p.createdDatetime", true);
                DataTable dt;
                using (var db = DBConnectionFactory.Create())
                {
                    // Only @categoryUId is bound; any placeholder inside sqlCondition needs a
                    // value from elsewhere.
                    dt = db.GetDataTable(psql,
                                new[] { new SQLiteParameter("@categoryUId", categoryUId) });
                }
                // The enrichment steps run in this order on the mapped list. SetRShopDisplayName
                // receives the ids of all returned products, because this query does not join
                // productcommonattribute.
                var prodList = dt.ToObjects(row => Product.CreateProduct(row), true);
                SetProductCombProductItemStock(prodList); //设定组合商品項目库存
                SetEstimateStock(prodList);
                SetRShopDisplayName(prodList, prodList.Select(o => o.uId).ToArray());
                return prodList;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex.ToString());
                // Callers get an empty sequence rather than an exception when the query fails.
                return new Product[] { };
            }
        }

        /// <summary>
        /// 查询分类下的所有商品
        /// </summary>
        /// <param name="categoryUId">分类ID</param>
        /// <param name="isMergeSpecProduct">判断是否需要对规格商品或颜色规格商品做处理（合并到一起）</param>
        /// <param name="sqlCondition">sql条件句</param>
        public IEnumerable<Product> GetProductsWithCategoryForSale(long categoryUId, bool isMergeSpecProduct, int pageNum, int pageSize, out int count, string sqlCondition = "", bool isHideFromOrder = false)
        {
            // This is the paged variant. isMergeSpecProduct controls whether spec variants
            // collapse to their main row. isHideFromOrder switches which hide flags apply.
            try
            {
                StringBuilder sqlWhereExpression = new StringBuilder();
                // For catering, a disabled row still appears when it has attribute5 and attribute7
                // = 1.
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
                    sqlWhereExpression.Append(" (p.enable IS NULL OR p.enable == 1 OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)) ");
                else
                    sqlWhereExpression.Append(" (p.enable IS NULL OR p.enable == 1) ");
                sqlWhereExpression.Append(" AND p.categoryUId = @categoryUId ");
                // With isHideFromOrder true, every product with hideFromEShop = 1 is dropped. With
                // false, such a product stays when hideFromOrder = 1. For example, hideFromEShop 1
                // with hideFromOrder 1 is kept when the flag is false and dropped when it is true.
                if (isHideFromOrder)
                    sqlWhereExpression.Append(" AND ifnull(o.hideFromEShop, 0) <> 1 ");
                else
                    sqlWhereExpression.Append(" AND (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1) ");
                // When merging is off, no attribute5 filter is added, so every spec variant
                // appears as its own row, subject to the barcode grouping.
                if (isMergeSpecProduct)
                {
                    if (PosClientContext.IsUseMultiColorSize)
                    {
                        //新版颜色规格情况下，如果为 “n多颜色规格主货品”或“合并后带颜色规格单品”才输出
                        sqlWhereExpression.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)  OR (p.uid in (select uid from product pp where pp.attribute8 = 1 group by pp.attribute5))) ");
                    }
                    else
                    {
                        // Besides single products and rows with attribute7 = 1, this also keeps
                        // the variants of any attribute5 group that has no attribute7 = 1 row.
                        // Groups without a main row therefore still appear.
                        sqlWhereExpression.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1) OR (p.attribute5 IS NOT NULL AND NOT EXISTS (SELECT uid From product pp WHERE pp.attribute7 = 1 AND p.attribute5 = pp.attribute5))) ");
                    }
                }
                sqlWhereExpression.Append(" AND (IFNULL(p2.uid, 0) == 0 OR (p2.enable = 1 AND p3.enable = 1 AND ifnull(p3.showInRShop, 1) = 1 AND ( (DATETIME('now', 'localtime') < p3.limitEndDateTime) OR (p3.limitEndDateTime IS NULL)))) ");
                if (!string.IsNullOrEmpty(sqlCondition)) sqlWhereExpression.Append(sqlCondition);
                // The p4 join supplies atLeastAmount and rShopDisplayName directly in the result,
                // and this method makes no separate display-name call.
                global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement psql = SqlStatements.Select("DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath"
                                                                   + ", c.price timePrice"
                                                                   + ", min(p.Series) minSeries"
                                                                   + ",p4.atLeastAmount"
                                                                   + ",p4.rShopDisplayName"
                                                                   )
                .From("product p")
                .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId")
                .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                .LeftOuterJoin(new TableClause("productcommonattribute p4"), "p.uid = p4.productUid")
                .Where(sqlWhereExpression.ToString(), false)
                .GroupBy(new global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.GroupByClause("p.barcode"), false);
                // The count query wraps the grouped query before ORDER BY is added. The total is
                // therefore the number of barcode groups, not raw product rows.
                var countSql = SqlStatements.Select("count(*)")
                    .From("(" + psql.ToSql() + ")");
                // Category order comes first, then the configured product sort from
                // SetOrderByFromProductSortType, then creation time. The last key breaks ties, so
                // pages stay stable.
                psql = psql.OrderBy("ifnull(co.categoryOrder, p.categoryuid)", true);
                psql = SetOrderByFromProductSortType(psql);
                psql = psql.OrderBy("p.createdDatetime", true);
                DataTable dt;
                using (var db = DBConnectionFactory.Create())
                {
                    // GetPageDatas runs both the page query and the count query with the same
                    // category parameter, and fills count from the latter.
                    dt = db.GetPageDatas(psql, countSql, pageNum, pageSize, out count,
                                new SQLiteParameter("@categoryUId", categoryUId));
                }
                var prodList = dt.ToObjects(row => Product.CreateProduct(row), true);
                SetProductCombProductItemStock(prodList); //设定组合商品項目库存
                SetEstimateStock(prodList);
                // Near-expiry batch stock is loaded only for catering and baking; other industries
                // skip it.
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IndustryVersion == IndustryVersion.Baking)
                    SetProductBestBeforeForBatchStock(prodList); //设定商品临近效期的批次库存
                return prodList;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex.ToString());

                // An out parameter must be assigned on every path, so the failure path reports
                // zero matches.
                count = 0;
                return new Product[] { };
            }
        }

        /// <summary>
        /// 查询分类下的所有商品
        /// </summary>
        /// <param name="categoryUId">分类ID</param>
        /// <param name="productSelectorViewSetting">商品选择器界面设置</param>
        public IEnumerable<Product> GetProductsWithCategoryForSale(long categoryUId, ProductSelectorViewSetting productSelectorViewSetting, int pageNum, int pageSize, out int count)
        {
            // Applies the category filters driven by a ProductSelectorViewSetting. Each disabled
            // option adds an exclusion. This overload takes no free-form SQL condition.
            try
            {
                StringBuilder sqlWhereExpression = new StringBuilder();
                // The catering exception for disabled spec rows matches the other paged overload.
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
                    sqlWhereExpression.Append(" (p.enable IS NULL OR p.enable == 1 OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)) ");
                else
                    sqlWhereExpression.Append(" (p.enable IS NULL OR p.enable == 1) ");
                sqlWhereExpression.Append(" AND p.categoryUId = @categoryUId ");
                sqlWhereExpression.Append(" AND (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1) ");
                // The spec-merge rules match the other paged overload, but here the setting object
                // turns them on.
                if (productSelectorViewSetting.EnableMergeMultiSpecProduct)
                {
                    if (PosClientContext.IsUseMultiColorSize)
                    {
                        //新版颜色规格情况下，如果为 “n多颜色规格主货品”或“合并后带颜色规格单品”才输出
                        sqlWhereExpression.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)  OR (p.uid in (select uid from product pp where pp.attribute8 = 1 group by pp.attribute5))) ");
                    }
                    else
                    {
                        sqlWhereExpression.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1) OR (p.attribute5 IS NOT NULL AND NOT EXISTS (SELECT uid From product pp WHERE pp.attribute7 = 1 AND p.attribute5 = pp.attribute5))) ");
                    }
                }
                if (!productSelectorViewSetting.EnableSearchNoStock)
                {
                    // A null nostock value counts as 0, so products without the flag are still
                    // listed.
                    sqlWhereExpression.Append(" AND  IFNULL(p.nostock, 0) <> 1 ");
                }
                if (!productSelectorViewSetting.EnableCaseProduct)
                {
                    // When case products are disallowed, only rows with isCaseProduct = 1 are
                    // dropped; null counts as 0.
                    sqlWhereExpression.Append(" AND  IFNULL(p.isCaseProduct, 0) <> 1 ");
                }
                if (!productSelectorViewSetting.EnableSearchAttribute9)
                {
                    // Rows with attribute9 equal to '1' or '3' are excluded. A null attribute9
                    // becomes 0 and stays in the list.
                    sqlWhereExpression.Append(" AND  IFNULL(p.attribute9,0) Not In('1','3') ");
                }
                // Null and empty lists add no clause. This avoids an empty "NOT IN ()".
                if (productSelectorViewSetting.PeriodtimeMenuHideProductUids != null && productSelectorViewSetting.PeriodtimeMenuHideProductUids.Count() > 0)
                {
                    // The ids are joined into the SQL text itself rather than bound as parameters;
                    // for example, ids 3 and 7 give "p.uid NOT IN (3,7)".
                    sqlWhereExpression.Append(" AND  p.uid NOT IN (" + string.Join(",", productSelectorViewSetting.PeriodtimeMenuHideProductUids) + ")");
                }
                // The promotion filter is appended after the setting-based filters; every clause
                // is joined with AND, so their order does not change the result.
                sqlWhereExpression.Append(" AND (IFNULL(p2.uid, 0) == 0 OR (p2.enable = 1 AND p3.enable = 1 AND ifnull(p3.showInRShop, 1) = 1 AND ( (DATETIME('now', 'localtime') < p3.limitEndDateTime) OR (p3.limitEndDateTime IS NULL)))) ");
                global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement psql = SqlStatements.Select("DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath"
                                                                   + ", c.price timePrice"
                                                                   + ", min(p.Series) minSeries"
                                                                   + ",p4.atLeastAmount"
                                                                   + ",p4.rShopDisplayName"
                                                                   )
                .From("product p")
                .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId")
                .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                .LeftOuterJoin(new TableClause("productcommonattribute p4"), "p.uid = p4.productUid")
                .Where(sqlWhereExpression.ToString(), false)
                .GroupBy(new global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.GroupByClause("p.barcode"), false);
                var countSql = SqlStatements.Select("count(*)")
                    .From("(" + psql.ToSql() + ")");
                // The ordering and paging steps are the same as in the flag-based paged overload.
                psql = psql.OrderBy("ifnull(co.categoryOrder, p.categoryuid)", true);
                psql = SetOrderByFromProductSortType(psql);
                psql = psql.OrderBy("p.createdDatetime", true);
                DataTable dt;
                using (var db = DBConnectionFactory.Create())
                {
                    dt = db.GetPageDatas(psql, countSql, pageNum, pageSize, out count,
                                new SQLiteParameter("@categoryUId", categoryUId));
                }
                // Only the combination-item stock and the estimated stock are filled here; batch
                // expiry stock is not loaded.
                var prodList = dt.ToObjects(row => Product.CreateProduct(row), true);
                SetProductCombProductItemStock(prodList); //设定组合商品項目库存
                SetEstimateStock(prodList);
                return prodList;
            }
            catch (SQLiteException ex)
            {
                // The caller cannot tell a failed query from an empty category, since both return
                // no products.
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex.ToString());

                count = 0;
                return new Product[] { };
            }
        }

        /// <summary>
        /// 查询分类下的所有商品
        /// </summary>
        /// <param name="categoryUId">分类ID</param>
        public IEnumerable<Product> GetProductsWithCategoryForEdit(long categoryUId, int pageNum, int pageSize, out int count)
        {
            // This is the edit-screen listing. Rows are excluded only when enable is -1, so
            // products disabled with 0 still appear for editing. Spec variants are always merged,
            // using the non-multi-color rule, whatever the client's color-size setting is.
            try
            {
                StringBuilder sqlWhereExpression = new StringBuilder();
                // Here enable 0 passes and only -1 is removed, unlike the sale queries, which need
                // a null enable or 1.
                sqlWhereExpression.Append(" (p.enable IS NULL OR p.enable <> -1) ");
                sqlWhereExpression.Append(" AND p.categoryUId = @categoryUId ");
                sqlWhereExpression.Append(" AND (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1) ");
                // The merge is unconditional here. Single products, rows with attribute7 = 1, and
                // variants of groups that have no such row all appear.
                sqlWhereExpression.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1) OR (p.attribute5 IS NOT NULL AND NOT EXISTS (SELECT uid From product pp WHERE pp.attribute7 = 1 AND p.attribute5 = pp.attribute5))) ");
                sqlWhereExpression.Append(" AND (IFNULL(p2.uid, 0) == 0 OR (p2.enable = 1 AND p3.enable = 1 AND ifnull(p3.showInRShop, 1) = 1 AND ( (DATETIME('now', 'localtime') < p3.limitEndDateTime) OR (p3.limitEndDateTime IS NULL)))) ");
                global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement psql = SqlStatements.Select("DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath"
                                                                   + ", c.price timePrice"
                                                                   + ", min(p.Series) minSeries"
                                                                   + ",p4.atLeastAmount"
                                                                   + ",p4.rShopDisplayName"
                                                                   )
                .From("product p")
                .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId")
                .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                .LeftOuterJoin(new TableClause("productcommonattribute p4"), "p.uid = p4.productUid")
                .Where(sqlWhereExpression.ToString(), false)
                .GroupBy(new global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.GroupByClause("p.barcode"), false);
                var countSql = SqlStatements.Select("count(*)")
                    .From("(" + psql.ToSql() + ")");
                // Ordering uses the same three keys as the sale listings, so edit and sale views
                // list a category in the same sequence.
                psql = psql.OrderBy("ifnull(co.categoryOrder, p.categoryuid)", true);
                psql = SetOrderByFromProductSortType(psql);
                psql = psql.OrderBy("p.createdDatetime", true);
                DataTable dt;
                using (var db = DBConnectionFactory.Create())
                {
                    dt = db.GetPageDatas(psql, countSql, pageNum, pageSize, out count,
                                new SQLiteParameter("@categoryUId", categoryUId));
                }
                // The same stock enrichment as the setting-based overload runs on the edit
                // listing.
                var prodList = dt.ToObjects(row => Product.CreateProduct(row), true);
                SetProductCombProductItemStock(prodList); //设定组合商品項目库存
                SetEstimateStock(prodList);
                return prodList;
            }
            catch (SQLiteException ex)
            {
                // This failure is logged with its own message, which tells it apart from the sale
                // queries in the log.
                LoggerFactory.GetLogger().ErrorAsync("编辑商品界面查询商品时出错：" + ex.ToString());
                count = 0;
                return new Product[] { };
            }
        }
    }
}
