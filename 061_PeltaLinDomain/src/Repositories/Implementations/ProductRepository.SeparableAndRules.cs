/*
 * Reads products from the SQLite store for five uses: barcode matching for rules, separable
 * products and their detail items, lookup by tag, and a paged keyword search limited by a
 * promotion product selection rule. Each method opens its own connection from DBConnectionFactory,
 * runs its query, and maps rows through Product.CreateProduct or ProductSeparable. The barcode and
 * separable readers log any exception and return an empty collection, while the tag lookup and the
 * promotion search let exceptions propagate. The promotion search first builds a uid-only base
 * query, derives a count query and three ranked tier copies from it, picks the page of uids, then
 * loads full rows and sorts that page. SetOrderByFromProductSortType turns a user setting into an
 * ORDER BY clause for a query that uses the aliases p and o.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using Newtonsoft.Json;
namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class ProductRepository : IProductRepository, ICacheable
    {
          /// <summary>
          /// Returns products whose own barcode or full barcode equals the given value, followed by
          /// products linked to it through productextbarcodes; the two result sets are appended,
          /// not merged.
          /// </summary>
          public IEnumerable<Product> GetProductByBarcodeForRule(string barcode)
        {
            try
            {
                // A NULL enable value counts as enabled, so only rows with an explicit value other
                // than 1 are dropped.
                SelectStatement sql = SqlStatements.Select("p.*")
                     .From("product p")
                     .Where("(p.enable IS NULL OR p.enable == 1)")
                     .Where("(p.barcode =@barcode or p.fullbarcode=@barcode)");

                // This pass collects only uids; the product rows, with the same enable filter, are
                // loaded by the second product query below.
                SelectStatement sql2 = SqlStatements.Select("productUid")
                    .From("productextbarcodes")
                    .Where("extBarcode =@barcode");
                // dt2 first holds the matching uid rows and is then replaced by product rows; with
                // no extension match it keeps the empty uid table, so the later AddRange adds
                // nothing.
                DataTable dt = null, dt2 = null;

                using (var ctx = DBConnectionFactory.Create())
                {
                    dt = ctx.GetDataTable(sql, new SQLiteParameter("@barcode", barcode));//仅获取商品上的条码进行匹配
                    dt2 = ctx.GetDataTable(sql2, new SQLiteParameter("@barcode", barcode));//获取商品的条码进行匹配

                    if (dt2.Rows.Count > 0)
                    {
                        // Starting at -1 makes the first parameter @uid0; three matching rows
                        // yield @uid0, @uid1 and @uid2.
                        int i = -1;
                        List<DbParameter> uidparams = dt2.ToObjects<DbParameter>(row =>
                        {
                            i++;
                            return new SQLiteParameter("@uid" + i, row.GetValue<long>("productUid"));
                        }, true);

                        // The barcode is echoed back as an extBarcode column so each product found
                        // this way carries the extension barcode that matched; the uid parameters
                        // are passed together as one ArrayDbParameter for the in (@uids) clause.
                        SelectStatement sqlByExtBarcode = SqlStatements.Select("p.*,@barcode extBarcode")
                        .From("product p")
                        .Where("(p.enable IS NULL OR p.enable == 1)")
                        .Where("uid in (@uids)");

                        dt2 = ctx.GetDataTable(sqlByExtBarcode,
                            new SQLiteParameter("@barcode", barcode), new ArrayDbParameter("@uids", uidparams));
                    }
                }
                // Products matched on their own barcode come first in the result, products found
                // through an extension barcode after them.
                List<Product> productByBarcode = dt.ToObjects<Product>(row => Product.CreateProduct(row), true);
                if (dt2 != null)
                    productByBarcode.AddRange(dt2.ToObjects<Product>(row => Product.CreateProduct(row), true));


                return productByBarcode;
            }
            catch (Exception ex)
            {
                // On any failure the error is logged asynchronously and the method falls through
                // to return an empty array.
                LoggerFactory.GetLogger().ErrorAsync("获取Barcode商品时出错：" + ex.ToString());
            }

            return new Product[0];
        }
        /// <summary>
        /// Maps the ShowProdutcNodeSortType setting to an ordering: "1" attribute4, "2" pinyin, "3"
        /// sellPrice, "4" barcode; any other value, including a missing one, orders by productOrder
        /// from alias o, or by name when that is NULL.
        /// </summary>
        private SelectStatement SetOrderByFromProductSortType(SelectStatement sql)
        {
            IUserConfigRepository configRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            switch (configRepository.GetValue(UserConfigKeys.ShowProdutcNodeSortType, false))
            {
                default:
                    sql = sql.OrderBy("ifnull(o.productOrder, p.name)", true);
                    break;

                case "1":
                    sql = sql.OrderBy("p.attribute4", true);
                    break;

                case "2":
                    sql = sql.OrderBy("p.pinyin", true);
                    break;

                case "3":
                    sql = sql.OrderBy("p.sellPrice", true);
                    break;

                case "4":
                    sql = sql.OrderBy("p.barcode", true);
                    break;
            }
            // The OrderBy result is reassigned in each case, so callers must use the returned
            // statement.
            return sql;
        }
        /// <summary>
        /// Keys the result by the SeparableProduct uid rather than the product uid, so a product
        /// that is the main product of several separable entries appears once under each entry's
        /// key.
        /// </summary>
        public Dictionary<long, Product> GetSeparableProduct()
        {
            // The inner join keeps only enabled products that have a SeparableProduct row; the
            // left join on the cover image supplies imgpath, which falls back to 'defaultImage'
            // when there is no cover.
            string sql = @"select p.*,ifnull(img.path, 'defaultImage') imgpath,s.uid separateUid from product p left join productImage img on img.productUId=p.uId AND img.isCover = 1
inner join SeparableProduct s on s.productUid=p.uid where (p.enable IS NULL OR p.enable == 1)";

            try
            {
                DataTable dt;
                using (var ctx = DBConnectionFactory.Create())
                {
                    dt = ctx.GetDataTable(sql);
                }
                // The key comes from the separateUid column and the value from the full row.
                var data = dt.ToDictionary<long, Product>(row => row.GetValue<long>("separateUid"), row => Product.CreateProduct(row), true);
                return data;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取分割商品时出错：" + ex.ToString());
            }

            return new Dictionary<long, Product>();
        }
        /// <summary>
        /// 获取分割商品Main
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductSeparable> GetSeparableProductAll()
        {
            // Same query as GetSeparableProduct, but each row becomes a ProductSeparable wrapper
            // holding the product and its separateUid instead of a dictionary entry.
            string sql = @"select p.*,ifnull(img.path, 'defaultImage') imgpath,s.uid separateUid from product p left join productImage img on img.productUId=p.uId AND img.isCover = 1
inner join SeparableProduct s on s.productUid=p.uid where (p.enable IS NULL OR p.enable == 1)";

            try
            {
                DataTable dt;
                using (var ctx = DBConnectionFactory.Create())
                {
                    dt = ctx.GetDataTable(sql);
                }
                var data = dt.ToObjects<ProductSeparable>(row => new ProductSeparable { CurrentProduct = Product.CreateProduct(row), SeparateUid = row.GetValue<long>("separateUid") }, true);
                return data;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取分割商品时出错：" + ex.ToString());
            }

            return new ProductSeparable[0];

        }
        /// <summary>
        /// 获取分割商品明细 Detail
        /// </summary>
        /// <param name="separateUid"></param>
        /// <returns></returns>
        public IEnumerable<ProductSeparable> GetSeparableProductItem(long separateUid)
        {
            // Selects the sub products of one separable entry; calcCost is aliased to IsCalcCost
            // and fixedWeight is added so ProductSeparable.CreateProduct can read them alongside
            // the product columns.
            string sql = @"select p.*,s.calcCost IsCalcCost,s.fixedWeight,ifnull(img.path, 'defaultImage') imgpath from product p left join productImage img on img.productUId=p.uId AND img.isCover = 1
inner join SeparableProductItem s on s.subProductUid=p.uid where (p.enable IS NULL OR p.enable == 1) And s.separateUid=@separateUid ";

            try
            {
                DataTable dt;
                using (var ctx = DBConnectionFactory.Create())
                {
                    // separateUid goes in as a parameter, unlike the tag and promotion queries,
                    // which splice their values into the SQL text.
                    dt = ctx.GetDataTable(sql, new SQLiteParameter("@separateUid", separateUid));
                }
                var data = dt.ToObjects<ProductSeparable>(row => ProductSeparable.CreateProduct(row), true);
                return data;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取分割明细商品时出错：" + ex.ToString());
            }

            return new ProductSeparable[0];
        }

        /// <summary>
        /// No try block here, so database errors reach the caller instead of becoming an empty
        /// list.
        /// </summary>
        public List<Product> GetProductByTagUIds(List<long> tagUids)
        {
            List<Product> products = new List<Product>();

            // The tag uids are joined into the IN list as text, e.g. {4, 9} gives IN (4, 9);
            // Distinct keeps a product once even when several of its tags match.
            string sql = string.Format(@"Select Distinct b.* From productTagMapping a inner join product b on a.productUid=b.uid left join productOption c on b.uId = c.productUId where 
(b.enable IS NULL OR b.enable == 1) And a.productTagUid IN ({0})", string.Join(", ", tagUids.ToArray()));

            DataTable dt;

            using (var ctx = DBConnectionFactory.Create())
            {
                dt = ctx.GetDataTable(sql);
            }
            List<Product> list = dt.ToObjects<Product>(row => Product.CreateProduct(row), true);
            return list;
        }

        /// <summary>
        /// recordCount comes from the count query, which applies the keyword as a contains match,
        /// while the returned products are the requested page of the tiered search.
        /// </summary>
        public  IEnumerable<Product> GetProductInPromotionProductSelectionRule(PromotionProductSelectionRule promotionProductSelectionRule, string keyword, DataPageInfo productPageInfo, out int recordCount)
        {
            // Start tick for the search cost reported just before returning.
            ulong t1 = DataReportServicesFactory.DataReportService.SafeGetTickCount();

            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

            // The base query selects only uids. Products without an option row count as
            // hideFromOrder 0 and hideFromEShop 0 and are kept; a product with hideFromOrder 0 and
            // hideFromEShop 1 is excluded.
            var sql1 = SqlStatements.Select("p1.uid")
                .From("product p1")
                .LeftOuterJoin(new TableClause("productOption o"), "p1.uId = o.productUId")
                .Where("(p1.enable IS NULL OR p1.enable == 1)")
                .Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");

            // Rule filters apply only to a non-null rule that is not marked as history, and each
            // list only when it is non-empty. All conditions are ANDed, so IncludeProductUids
            // {1,2,3} with ExceptProductUids {2} leaves 1 and 3.
            if (promotionProductSelectionRule != null
                &&  !promotionProductSelectionRule .IsHistory)
            {
               
                //1.先筛选出来产品其中的特例，那些不参加活动
                if (promotionProductSelectionRule.ExceptProductUids != null
                    && promotionProductSelectionRule.ExceptProductUids.Any())
                    sql1 = sql1.Where("p1.uid not in (" + string.Join(",",
                        promotionProductSelectionRule.ExceptProductUids) + ")");
                    //2.先筛选出来产品参加活动，可和0有交集
                    if (promotionProductSelectionRule.IncludeProductUids != null
                    && promotionProductSelectionRule.IncludeProductUids.Any())
                    sql1 = sql1.Where("p1.uid in (" + string.Join(",",
                        promotionProductSelectionRule.IncludeProductUids) + ")");


                //3.排除某些类别
                if (promotionProductSelectionRule.ExceptCategoryUids != null
                    && promotionProductSelectionRule.ExceptCategoryUids.Any())
                    sql1 = sql1.Where("p1.categoryUId not in (" + string.Join(",",
                        promotionProductSelectionRule.ExceptCategoryUids) + ")");
                //4.显示某些类别
                if (promotionProductSelectionRule.IncludeCategoryUids != null
                    && promotionProductSelectionRule.IncludeCategoryUids.Any())
                    sql1 = sql1.Where("p1.categoryUId in (" + string.Join(",",
                        promotionProductSelectionRule.IncludeCategoryUids) + ")");

                //5.排除某些品牌
                if ((promotionProductSelectionRule.ExceptBrandUids != null
                    && promotionProductSelectionRule.ExceptBrandUids.Any())
                    || (promotionProductSelectionRule.IncludeBrandUids != null
                    && promotionProductSelectionRule.IncludeBrandUids.Any()))
                    sql1 = sql1.LeftOuterJoin(new TableClause("productCommonAttribute b"),
                        "b.productUid=p1.uid");

                // The brand join above is added once if either brand list is non-empty, so the
                // exclude and include conditions share the alias b.
                if (promotionProductSelectionRule.ExceptBrandUids != null
                    && promotionProductSelectionRule.ExceptBrandUids.Any())
                    sql1 = sql1.Where("b.brandUid not in (" + string.Join(",",
                        promotionProductSelectionRule.ExceptBrandUids) + ")");
                //6.显示某些品牌
                if (promotionProductSelectionRule.IncludeBrandUids != null
                    && promotionProductSelectionRule.IncludeBrandUids.Any())
                    sql1 = sql1.Where("b.brandUid in (" + string.Join(",",
                        promotionProductSelectionRule.IncludeBrandUids) + ")");

                //7.排除某些标签
                if ((promotionProductSelectionRule.ExceptTagUids != null
                    && promotionProductSelectionRule.ExceptTagUids.Any())
                    || (promotionProductSelectionRule.IncludeTagUids != null
                    && promotionProductSelectionRule.IncludeTagUids.Any()))
                    sql1 = sql1.LeftOuterJoin(new TableClause("productTagMapping ptm"),
                        "ptm.productUid=p1.uid");
                // The tag join yields one row per tag mapping, so a product can appear several
                // times in the base query; the GROUP BY uid in resultSql folds those rows back to
                // one per product.
                if (promotionProductSelectionRule.ExceptTagUids != null
                    && promotionProductSelectionRule.ExceptTagUids.Any())
                    sql1 = sql1.Where("ptm.productTagUid not in (" + string.Join(",",
                        promotionProductSelectionRule.ExceptTagUids) + ")");
                //8.显示某些标签
                if (promotionProductSelectionRule.IncludeTagUids != null
                    && promotionProductSelectionRule.IncludeTagUids.Any())
                    sql1 = sql1.Where("ptm.productTagUid in (" + string.Join(",",
                        promotionProductSelectionRule.IncludeTagUids) + ")");
            }
            #region 商品列表中隐藏商品
            //如果不全网也不全店的写死的话hideFromEshop 初始化是0 ，可能存在未赋值过后台的情况
            //获取隐藏商品SQL

            bool isHideProduct = false;
            // When HideCategoryProduct is "0", products in categories marked hideFromClient are
            // removed from the base query, and so from the count and all three tiers; a missing
            // categoryOption row counts as not hidden.
            if (userConfigRepository.EqualsValue(UserConfigKeys.HideCategoryProduct, "0"))
            {
                sql1 = sql1.LeftOuterJoin(new TableClause("categoryOption co"),
                        "p1.categoryUId = co.categoryId")
                        .LeftOuterJoin(new TableClause("category ca"),
                        "p1.categoryUId = ca.uId")
                        .Where("IFNULL(co.hideFromClient,0)=0 ");
            }
            else if (PosClientContext.IndustryVersion == IndustryVersion.Fresh)
            {
                // For the Fresh industry version the category hiding is applied later, only to the
                // prefix and infix tiers, so exact matches and the count still include hidden
                // categories.
                isHideProduct = true;
            }
            #endregion

            // 有效的商品未下架
            if (PosClientContext.IndustryVersion != IndustryVersion.Fresh)
            {
                // A product that is not in any pass-product promotion (p2.uid null) is kept. A
                // product that is in one is kept only when both links are enabled, the pass
                // product shows in the shop, and now falls within its limit dates or it has no
                // end date.
                sql1 = sql1.LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p1.uId")
                .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                    .Where(@"(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
            }

            // For Chinese food a product is kept when attribute5 is empty or NULL, or when
            // attribute7 is 1.
            if (PosClientContext.IsChineseFood)
                sql1 = sql1.Where("((p1.attribute5 IS NULL OR p1.attribute5 = '') OR (p1.attribute5 IS NOT NULL AND p1.attribute7 = 1))");

            // The count query is taken from the base query before the tier columns are added, and
            // it gets its own keyword condition below.
            var sql1WithCount = sql1.ToCount("p1.uid");

            // Each tier is a separate clone so its keyword condition does not leak into the base
            // query or the other tiers; the tier constant drives the ranking in resultSql.
            var sql2 = sql1.Clone().Columns("1 AS tier");
            var sql3 = sql1.Clone().Columns("2 AS tier");
            var sql4 = sql1.Clone().Columns("3 AS tier");

            // Keyword "ab" ranks name "ab" in tier 1, "abc" in tier 2 and "xabc" in tier 3, since
            // '%_' needs at least one character before the keyword. "ab" also matches the tier 2
            // prefix test, but MIN(tier) keeps it at 1. Barcode and uid are tested only for exact
            // matches.
            if (!string.IsNullOrEmpty(keyword))
            {
                sql1WithCount = sql1WithCount.Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ");
                sql2 = sql2.Where("(p1.attribute4 =@Condition or p1.name =@Condition or p1.Barcode =@Condition or p1.FullBarcode =@Condition or p1.pinyin =@Condition or p1.uId = @Condition) ");
                sql3 = sql3.Where("(p1.attribute4 like @Condition||'%' or p1.name like @Condition||'%' or p1.FullBarcode like @Condition||'%' or p1.pinyin like @Condition||'%') ");
                sql4 = sql4.Where("(p1.attribute4 like '%_'||@Condition||'%' or p1.name like '%_'||@Condition||'%' or p1.FullBarcode like '%_'||@Condition||'%' or p1.pinyin like '%_'||@Condition||'%') ");//左右模糊匹配必放最后
            }
            //获取隐藏商品SQL条件
            if (isHideProduct == true)
            {
                // Same category filter as the HideCategoryProduct branch, applied only to tiers 2
                // and 3.
                sql3 = sql3.LeftOuterJoin(new TableClause("categoryOption co"), "p1.categoryUId = co.categoryId")
                .LeftOuterJoin(new TableClause("category ca"), "p1.categoryUId = ca.uId")
                .Where("IFNULL(co.hideFromClient,0)=0 ");

                sql4 = sql4.LeftOuterJoin(new TableClause("categoryOption co"), "p1.categoryUId = co.categoryId")
                .LeftOuterJoin(new TableClause("category ca"), "p1.categoryUId = ca.uId")
                .Where("IFNULL(co.hideFromClient,0)=0 ");
            }
            // Keyword search stacks three tiers in a fixed order: exact match first, then prefix
            // match, then a match that needs at least one character before the keyword. A product
            // that hits more than one tier is kept once, in its best tier, and the page is cut from
            // the uids in tier order.
            ISetQuery unionSql = sql2.Union(sql3, true).Union(sql4, true);
            // Without a keyword only tier 1 is used, with no keyword condition, so the page is
            // every base row ordered by uid.
            if (string.IsNullOrEmpty(keyword))
            {
                unionSql = sql2;
            }
            // Each uid keeps its lowest tier; with a page size of 20 and an offset of 40, rows 41
            // to 60 in tier-then-uid order are chosen.
            var resultSql = SqlStatements.Select("uid")
                  .From(unionSql)
                  .GroupBy("uid")
                  .OrderBy("MIN(tier), uid")
                  .Limit(productPageInfo.PageSize)
                  .Offset(productPageInfo.OffsetSize);

            // Loads the full rows for the chosen uids. timePrice is the enabled preset price whose
            // begin and end dates contain the current local time, or NULL when none applies;
            // imgpath falls back to 'defaultImage'.
            var sql = SqlStatements.Select("p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice")
                  .From("product p")
                  .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                   .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                  .WhereIn("p.uid", resultSql);

            DataTable dt;
            IEnumerable<Product> products;
            using (var ctx = DBConnectionFactory.Create())
            {
                // The one @Condition parameter serves the count query and every tier. recordCount
                // comes from sql1WithCount, and the page rows come from sql.
                dt = ctx.GetPageDatas(sql, sql1WithCount, productPageInfo.PageNum, productPageInfo.PageSize, out recordCount, new SQLiteParameter("@Condition", keyword));
            }

            // Only the chosen page is sorted here, by keyword relevance and then by name; across
            // pages only the tier order of resultSql holds.
            products = dt.ToObjects<Product>(row => Product.CreateProduct(row), true)
                .OrderBy(o => OrderByKeyword(o, keyword))
                .ThenBy(o => o.name);

            // Combination item stock is filled in on the page's products before they are returned.
            SetProductCombProductItemStock(products);

            // Elapsed ticks are reported as the main view search DB cost; this runs only when no
            // exception occurred.
            ulong t2 = DataReportServicesFactory.DataReportService.SafeGetTickCount() - t1;
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_MAINVIEW_SEARCH_PRODUCT_DB_COST, (long)t2);

            return products;
        }

    }
}
