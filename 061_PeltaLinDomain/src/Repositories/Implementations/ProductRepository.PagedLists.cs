/*
 * Runs paged product queries against the main SQLite database: a category listing for gift
 * products, a listing of products tied to pass products, lookups by a list of uids, and a keyword
 * search. Each method builds a SELECT with the fluent SqlStatements builder, left-joining the
 * product table to preset prices, category options, cover images and product options. It then
 * takes a count(*) query that wraps that select as a subquery before any ordering is attached.
 * GetPageDatas runs both and returns the requested page plus the total through the out count. Rows
 * become Product objects through Product.CreateProduct, and some methods then fill stock figures
 * with SetProductCombProductItemStock and SetEstimateStock.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class ProductRepository : IProductRepository, ICacheable
    {
        /// <summary>
        /// 按分类取礼盒产品
        /// </summary>
        /// <param name="categoryUId">分类uId</param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public IEnumerable<Product> GetGiftPlatterProductsWithCategoryForSale(long categoryUId, int pageNum, int pageSize, out int count)
        {
            // Only SQLiteException is caught: it is logged and the caller gets an empty page with
            // count zero, and any other exception propagates.
            try
            {
                // 这里获取那些为预装就一定不含库存的商品
                var sb = new StringBuilder();
                //展示标准，启用！=false
                sb.Append(" (p.enable IS NULL OR p.enable == 1) ");
                //分类
                sb.Append(" AND p.categoryUId = @categoryUId ");
                //显示标准，POS机前台显示
                sb.Append(" AND (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1) ");
                //展示标准，组合商品或修改库存，按件交易时使用，取件进行交易
                sb.Append(
                    " AND (p.nostock = 0 OR p.nostock is null) AND (p.isCaseProduct <> 1 OR p.isCaseProduct is null) AND (p.attribute9 Not In(1,3) OR p.attribute9 is null) AND (p4.isTiming = 0 OR p4.isTiming is null) AND c2.uid is null ");
                //处理绑定的多色PRODUCT
                if (PosClientContext.IsUseMultiColorSize)
                    sb.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)  OR (p.uid in (select uid from product pp where pp.attribute8 = 1 group by pp.attribute5))) ");
                else
                    sb.Append(" AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1)) ");

                //展示标准,过滤已经加入促销的buypass
                sb.Append(
                    " AND (IFNULL(p2.uid, 0) == 0 OR (p2.enable = 1 AND p3.enable = 1 AND ifnull(p3.showInRShop, 1) = 1 AND ( (DATETIME('now', 'localtime') < p3.limitEndDateTime) OR (p3.limitEndDateTime IS NULL)))) ");

                // DISTINCT p.uid is aliased k, the creation time ctx, and imgpath falls back to
                // 'defaultImage' when no cover image row joins. timePrice is the preset price
                // whose enabled window covers the current local time, or null when none does.
                // Grouping by p.barcode collapses products that share a barcode into one row, and
                // with SQLite a lone min() aggregate makes the bare p.* columns come from the row
                // holding the smallest Series. Because c2.uid must be null in the filter, any
                // product listed as a caseProductUid in caseProductItemForRetail is excluded.
                var select = SqlStatements.Select(@"DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice, min(p.Series) minSeries")
                             .From("product p")
                             .LeftOuterJoin(new TableClause("ProductPresetPrice c"),
                                 "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                             .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                             .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                             .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                             .LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId")
                             .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                             .LeftOuterJoin(new TableClause("productcommonattribute p4"), "p.uid = p4.productUid")
                             .LeftOuterJoin(new TableClause("caseProductItemForRetail c2"), "p.uid = c2.caseProductUid")
                             .Where(sb.ToString())
                             .GroupBy("p.barcode");
                // The count is built from the grouped, filtered select before any ORDER BY is
                // attached, so it counts one row per barcode and carries no ordering into the
                // subquery.
                var count_Select = SqlStatements.Select("count(*)").From("(" + select.ToSql() + ")");
                // Category order comes from categoryOption and falls back to the category uid when
                // the category has no option row. Sort-type ordering and creation time are added
                // after it.
                select = select.OrderBy("ifnull(co.categoryOrder, p.categoryuid)", true);
                select = SetOrderByFromProductSortType(select);
                select = select.OrderBy("p.createdDatetime", true);
                DataTable dataTable;
                // The connection is disposed when the page has been read. Conversion to products
                // works on the in-memory DataTable after the connection is closed.
                using (var connection = DBConnectionFactory.Create(Databases.Main))
                {
                    // @categoryUId binds the category filter written into the where string above.
                    // pageNum and pageSize are passed straight to the paging helper together with
                    // the count query.
                    dataTable = connection.GetPageDatas(select, count_Select, pageNum, pageSize, out count,
                        new SQLiteParameter("@categoryUId", categoryUId));
                }
                #region 商品数据
                // Each DataRow goes through Product.CreateProduct. The two stock helpers then
                // adjust these same objects before they are returned.
                var pros = dataTable.ToObjects(row => Product.CreateProduct(row));
                SetProductCombProductItemStock(pros);
                SetEstimateStock(pros);
                var result = pros;
                #endregion
                return result;
            }
            catch (SQLiteException ex)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex);
                // count is an out parameter, so it must be assigned on this path as well. Zero
                // together with an empty array gives callers a consistent empty page.
                count = 0;
                return new Product[0];
            }
        }

        /// <summary>
        /// 加购商品
        /// </summary>
        /// <param name="categoryUid">类别UID</param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public IEnumerable<Product> GetPassProduct(long? categoryUid, int pageNum, int pageSize, out int count)
        {
            // The where clauses on a.enable and b.enable discard rows where the left joins found
            // nothing. As a result, only products linked through PassProductPromotion to an
            // enabled pass product with showInRShop 1 or null are returned. A product linked to
            // several pass products still yields one row per barcode because of the grouping.
            try
            {
                // 这里获取那些为预装就一定不含库存的商品
                var select = SqlStatements.Select(@"DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice, min(p.Series) minSeries")
                             .From("product p")
                             .LeftOuterJoin(new TableClause("ProductPresetPrice c"),
                                 "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                             .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                             .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                             .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                             .LeftOuterJoin(new TableClause("PassProductPromotion a"), "p.uId = a.productUId")
                             .LeftOuterJoin(new TableClause("passproduct b"), "a.passProductUid = b.uid")
                             .Where("(p.enable IS NULL OR p.enable == 1)")
                             .Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)")
                             .Where("((p.attribute5 IS NULL OR p.attribute5 = '') OR(p.attribute5 IS NOT NULL AND p.attribute7 = 1))")
                             .Where("a.enable = 1")
                             .Where("b.enable=1")
                             .Where("ifnull(b.showInRShop,1)=1")
                             .GroupBy("p.barcode");
                // The leisure build compares only the end time, against local time. Other builds
                // need the current local time between begin and end. An item with no end time
                // passes in both cases.
                if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                    select = select.Where("((DATETIME('now', 'localtime') < b.limitEndDateTime) or (b.limitEndDateTime is null)) ");//限时开放POS销售未过期
                else
                    select = select.Where("((datetime('now', 'localtime') between b.limitBeginDateTime and b.limitEndDateTime) or (b.limitEndDateTime is null)) ");//日常零售POS销售时间在限时时间内
                // A null category means every category. The @categoryUId filter is only added when
                // a value is given.
                if (categoryUid != null)
                {
                    select = select.Where("p.categoryUId = @categoryUId");
                }
                // The count is taken after the category filter, so the total matches the filtered
                // list. It is taken before ordering.
                var count_Select = SqlStatements.Select("count(*)").From("(" + select.ToSql() + ")");
                select = select.OrderBy("ifnull(co.categoryOrder, p.categoryuid)", true);
                select = SetOrderByFromProductSortType(select);
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.Main))
                {
                    // The category value is bound as a parameter whether or not the filter was
                    // added.
                    dataTable = connection.GetPageDatas(select, count_Select, pageNum, pageSize, out count, new SQLiteParameter("@categoryUid", categoryUid));
                }
                #region 商品数据
                // Unlike the category listing, no stock helpers run here. Stock fields are only
                // what Product.CreateProduct reads from the row.
                var pros = dataTable.ToObjects(row => Product.CreateProduct(row));
                var result = pros;
                #endregion
                return result;
            }
            catch (SQLiteException ex)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex);
                count = 0;
                return new Product[0];
            }
        }

        /// <summary>
        /// 根据uid列表查找商品
        /// </summary>
        /// <param name="uids">查找的uid</param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <param name="isHideFromOrder">是否自销机页面使用</param>
        /// <returns></returns>
        public IEnumerable<Product> GetProductByUids(IEnumerable<long> uids, int pageNum, int pageSize, out int count, bool isHideFromOrder = false)
        {
            try
            {
                // The uids are joined into the IN list as literal numbers, for example {5, 9, 12}
                // becomes p.uid in (5,9,12). That is why no SQL parameter is passed when the page
                // is read.
                var uidStr = string.Join(",", uids);
                // With isHideFromOrder true, only hideFromEShop decides: a row with hideFromEShop
                // 1 is dropped even if hideFromOrder is 1. With the default false, hideFromOrder 1
                // keeps the row whatever hideFromEShop holds, and a null in either column counts
                // as 0.
                var hideFromOrder = isHideFromOrder ?
                    "ifnull(o.hideFromEShop, 0) <> 1" : "(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)";

                // No promotion, stock-type or case-product filters apply here, only enable and the
                // attribute5/attribute7 rule. Grouping by barcode still merges requested uids that
                // share a barcode into a single row.
                var select = SqlStatements.Select(@"DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice, min(p.Series) minSeries")
                              .From("product p")
                              .LeftOuterJoin(new TableClause("ProductPresetPrice c"),
                                  "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                              .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                              .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                              .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                              .Where("(p.enable IS NULL OR p.enable == 1) AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1))")
                              .Where("p.uid in (" + uidStr + ")")
                              .GroupBy("p.barcode");

                if (isHideFromOrder)
                    select = select.Where(hideFromOrder);
                else
                    select = select.Where(hideFromOrder);
                // Counting happens after all where clauses and before ordering, so count is the
                // number of matching barcodes rather than the number of uids passed in.
                var count_Select = SqlStatements.Select("count(*)").From("(" + select.ToSql() + ")");
                select = select.OrderBy("ifnull(co.categoryOrder, p.categoryuid)", true);
                select = SetOrderByFromProductSortType(select);
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.Main))
                {
                    // The overload without parameters is used because every value is already
                    // written into the SQL text.
                    dataTable = connection.GetPageDatas(select, count_Select, pageNum, pageSize, out count);
                }
                #region 商品数据
                // No stock helpers run here, unlike GetCommonProductByUids, which shares the same
                // filters.
                var pros = dataTable.ToObjects(row => Product.CreateProduct(row));
                var result = pros;
                #endregion
                return result;
            }
            catch (SQLiteException ex)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex);
                count = 0;
                return new Product[0];
            }
        }
        /// <summary>
        /// 根据uid列表查找商品(POS机产品管理使用)
        /// </summary>
        /// <param name="uids">查找的uid</param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <param name="isHideFromOrder">是否自销机页面使用</param>
        /// <returns></returns>
        public IEnumerable<Product> GetCommonProductByUids(IEnumerable<long> uids, int pageNum, int pageSize, out int count, bool isHideFromOrder = false)
        {
            try
            {
                var uidStr = string.Join(",", uids);
                var hideFromOrder = isHideFromOrder ?
                    "ifnull(o.hideFromEShop, 0) <> 1" : "(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)";

                // This is the same query as GetProductByUids plus a ProductRapiCashier join, which
                // is only used to supply pr.Sort for ordering.
                var select = SqlStatements.Select(@"DISTINCT p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice, min(p.Series) minSeries")
                              .From("product p")
                              .LeftOuterJoin(new TableClause("ProductPresetPrice c"),
                                  "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                              .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                              .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                              .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                              .LeftOuterJoin(new TableClause("ProductRapiCashier pr"), "p.uId = pr.ProductUId")
                              .Where("(p.enable IS NULL OR p.enable == 1) AND ((p.attribute5 IS NULL OR p.attribute5 = '') OR (p.attribute5 IS NOT NULL AND p.attribute7 = 1))")
                              .Where("p.uid in (" + uidStr + ")")
                              .GroupBy("p.barcode");

                if (isHideFromOrder)
                    select = select.Where(hideFromOrder);
                else
                    select = select.Where(hideFromOrder);
                var count_Select = SqlStatements.Select("count(*)").From("(" + select.ToSql() + ")");
                // Ordering uses only pr.Sort. Neither the category order nor
                // SetOrderByFromProductSortType applies, and products with no ProductRapiCashier
                // row have a null Sort.
                select = select.OrderBy("pr.Sort", true);
                DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.Main))
                {
                    dataTable = connection.GetPageDatas(select, count_Select, pageNum, pageSize, out count);
                }
                #region 商品数据
                // Unlike GetProductByUids, this result also gets the split and estimated stock
                // values filled in.
                var pros = dataTable.ToObjects(row => Product.CreateProduct(row));
                //增加拆分库存 关联product的子项product    将子项的库存传入父级
                SetProductCombProductItemStock(pros);
                //增加预估库存，关联product.uid和combproductitem.subproductuid   根据上或公式来计算父级的库存 而不是子项的库存
                SetEstimateStock(pros);

                // The returned sequence holds the same Product objects that the two stock helpers
                // just updated.
                var result = pros;
                #endregion
                return result;
            }
            catch (SQLiteException ex)
            {
                //记录日志
                LoggerFactory.GetLogger().ErrorAsync("查询商品时出错：" + ex);
                count = 0;
                return new Product[0];
            }
        }

        /// <summary>
        /// 关键字查询
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="dataPageInfo"></param>
        /// <param name="productSelectorViewSetting"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public IEnumerable<Product> GetProductsWithKeyword(string keyword, DataPageInfo dataPageInfo, ProductSelectorViewSetting productSelectorViewSetting, out int count)
        {
            // '||' is SQLite string concatenation, so '%'||@Condition||'%' builds a substring
            // pattern from the keyword. A product matches on barcode, name, FullBarcode, series or
            // pinyin containing it, or on a uid equal to it. This method has no try block, so
            // database errors reach the caller.
            string wherestr1 = @"(p.enable IS NULL OR p.enable == 1)
                AND (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)
and (p.barcode like '%'||@Condition||'%' or p.name like '%'||@Condition||'%' or p.FullBarcode like '%'||@Condition||'%' or p.series like '%'||@Condition||'%' or p.pinyin like '%'||@Condition||'%' or p.uId = @Condition) 
";
            // With pass-product search enabled, a product passes if it has no PassProductPromotion
            // row. It also passes if the promotion and its pass product are enabled, shown in
            // RShop (null counts as shown), and either inside the begin/end window or without an
            // end time. Otherwise only products with no promotion link are returned.
            if (productSelectorViewSetting.SearchPassProductEnabled)
                wherestr1 += " and (ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null)))) ";
            else
                //产品列表只对大类不能销售优化，搜索的时候不判断的
                wherestr1 +=
                    " and (ifnull(p2.uid, 0) == 0)";
            //不显示无库存商品
            if (!productSelectorViewSetting.EnableSearchNoStock)
            {
                // Each of these three settings, when switched off, adds one exclusion, and null
                // columns are read as 0 so they pass. For example, with EnableSearchNoStock false,
                // a product whose nostock is 1 is dropped and one whose nostock is null stays.
                wherestr1 += " AND  IFNULL(p.nostock, 0) <> 1 ";
            }
            //不显示件产品
            if (!productSelectorViewSetting.EnableCaseProduct)
            {
                // This drops case products only when EnableCaseProduct is off.
                wherestr1 += " AND  IFNULL(p.isCaseProduct, 0) <> 1 ";
            }
            //不显示限制销售的产品
            if (!productSelectorViewSetting.EnableSearchAttribute9)
            {
                // attribute9 is compared with the strings '1' and '3', and a null attribute9
                // becomes 0 and is kept.
                wherestr1 += " AND  IFNULL(p.attribute9,0) Not In('1','3') ";
            }
            // The repository is taken from the object container each time the search runs.
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // When the HideCategoryProduct config value equals "0", products whose category option
            // has hideFromClient set are dropped. A missing categoryOption row counts as 0 and is
            // kept.
            if (userConfigRepository.EqualsValue(UserConfigKeys.HideCategoryProduct, "0"))
                wherestr1 += "  AND IFNULL(co.hideFromClient,0)=0  ";
            
            // The CASE gives each row the rank of its first matching branch: exact pinyin -102,
            // exact name -101, exact barcode or FullBarcode -100, pinyin or name prefix -99,
            // FullBarcode prefix -98, otherwise 0. For example, with keyword "cola", a product
            // named "cola" gets -101 and one named "cola zero" gets -99. This query has no
            // DISTINCT or barcode grouping, so products sharing a barcode are listed separately.
            var select1 = SqlStatements.Select(@"p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice, pa.rShopDisplayName, (
    case when p.pinyin =@Condition then -102 
    when p.name  =@Condition then -101
    when p.barcode =@Condition then -100 
    when p.FullBarcode =@Condition then -100 
    when p.pinyin like @Condition||'%' then -99
    when p.name  like @Condition||'%' then -99 
    when p.FullBarcode like @Condition||'%' then - 98
    else 0 end) ordernum").From("product p")
                             .LeftOuterJoin(new TableClause("ProductPresetPrice c"),
                                 "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                             .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                             .LeftOuterJoin(new TableClause("category ca"), "p.categoryUId = ca.uId")
                             .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                             .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                             .LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId")
                             .LeftOuterJoin(new TableClause("productCommonAttribute pa"), "pa.productUid = p.uId")

                             .Where(wherestr1);
            if (productSelectorViewSetting.SearchPassProductEnabled)
            {

                // The p3 alias appears only in the filter written when pass-product search is
                // enabled. That is why the Passproduct join is added only in that case.
                select1 = select1.LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid");

            }

            // ToCount is taken from the fully filtered select before ordering, so the total covers
            // every match and not just one page.
            var count_Select = select1.ToCount();

            // Rows are ranked by ordernum first, then by pinyin, name and FullBarcode to break
            // ties between equal ranks.
            select1 = select1.OrderBy("ordernum,p.pinyin,p.name,p.FullBarcode", true);
            DataTable dataTable;
            using (var connection = DBConnectionFactory.Create(Databases.Main))
            {
                // This overload takes paging from DataPageInfo. The single @Condition parameter
                // supplies every occurrence of the keyword in both the where clause and the
                // ranking CASE.
                dataTable = connection.GetPageDatas(select1, count_Select, dataPageInfo, out count, new SQLiteParameter("@Condition", keyword));
            }

            var products = dataTable.ToObjects(row => Product.CreateProduct(row));
            SetProductCombProductItemStock(products);
            SetEstimateStock(products);
            // After stock is filled in, the display names from productCommonAttribute are set by
            // passing the products together with an array of their uIds.
            SetRShopDisplayName(products,products.Select(o => o.uId).ToArray());

            return products;
        }
    }
}
