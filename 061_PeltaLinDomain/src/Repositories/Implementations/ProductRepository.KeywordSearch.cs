/*
 * Runs keyword product searches against the local core SQLite database for the sales screen. It
 * returns one page of matching products plus the total match count. Each search builds its filters
 * with the SqlStatements builder and binds the keyword once as @Condition, which every LIKE and
 * equality clause shares. Two of the searches select and page product uids in an inner query and
 * load full rows, the active preset price and the cover image in an outer query. They then re-rank
 * the page in memory with OrderByKeyword. Every search finishes by filling combination-item and
 * estimated stock on the returned products.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;

    /// <summary>
    /// 产品仓库实现
    /// </summary>
    public partial class ProductRepository : IProductRepository, ICacheable
    {
        /// <summary>
        /// 通过关键字查询
        /// 通过产品编码，名称，简拼关键字查询
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public IEnumerable<Product> GetProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count, bool isHideFromOrder = false)
        {
            // Start tick for timing. The elapsed time is reported under the main-view search key
            // only when it is nonzero.
            var sw = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            var userconfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // This is a probe rather than a count. It fetches at most one promotion uid, so the
            // connection block below can tell whether PassProductPromotion holds any rows before
            // adding its joins.
            var productPromotionCountStatement = SqlStatements.Select("DISTINCT uid").
                                            From("PassProductPromotion ppp").
                                            Limit(1);
            // The inner statement selects only p1.uid. It is later paged and used as the IN set of
            // the outer query, so columns added here would not reach the result.
            var statement = SqlStatements.Select("p1.uid").
                From("product p1").
                LeftOuterJoin(new TableClause("productOption o"), "p1.uId = o.productUId").
                Where("(p1.enable IS NULL OR p1.enable == 1)");
            // With isHideFromOrder a product is dropped whenever hideFromEShop is 1. A product
            // with no option row counts as 0 through ifnull and is kept.
            if (isHideFromOrder)
            {
                statement = statement.Where("ifnull(o.hideFromEShop, 0) <> 1");
            }
            else
            {
                // In the default case a product is dropped only when hideFromEShop is 1 and
                // hideFromOrder is not 1. For example, hideFromEShop=1 with hideFromOrder=1 stays
                // visible.
                statement = statement.Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");
            }

            //針對雲餐飲的餐廳版進行過濾
            if (userconfigRepository.EqualsValue(PeltaLin.Domain.Objects.UserConfigKeys.CashierTagProduct, "1"))
            {
                // These inner joins keep only products mapped to a tag whose groupUid is 10007.
                // Products with no such mapping disappear from the results entirely.
                statement = statement.InnerJoin(new TableClause("productTag pt"), "pt.uid=pm.productTagUid AND pt.groupUid=10007").InnerJoin(new TableClause("productTagMapping pm"), "pm.productUid=p1.uId");
            }

            // This flag defers the category joins until after the keyword filter. They are added
            // when the industry is Fresh or when the HideCategoryProduct setting equals "0".
            bool needhideWhere = false;
            if (Objects.PosClientContext.IndustryVersion == IndustryVersion.Fresh || userconfigRepository.EqualsValue(UserConfigKeys.HideCategoryProduct, "0"))
            { //生鮮版本要實現下架則需要過濾下架分類下的產品 
                needhideWhere = true;
            }

            // For Chinese-food clients, a product with a non-empty attribute5 stays only if
            // attribute7 is 1.
            if (Objects.PosClientContext.IsChineseFood)
                statement = statement.Where("((p1.attribute5 IS NULL OR p1.attribute5 = '') OR (p1.attribute5 IS NOT NULL AND p1.attribute7 = 1))");

            // This is a substring match on attribute4, name, FullBarcode and pinyin, or an exact
            // uid match. All of them use the single bound @Condition parameter.
            statement = statement.Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ");

            if (needhideWhere)
            {
                // Products whose category option has hideFromClient set are excluded. A category
                // with no option row counts as visible.
                statement = statement.LeftOuterJoin(new TableClause("categoryOption co"), "p1.categoryUId = co.categoryId")
                                     .LeftOuterJoin(new TableClause("category ca"), "p1.categoryUId = ca.uId")
                                     .Where("IFNULL(co.hideFromClient,0)=0 "); //分类需要被显示的才可以显示产品
            }
            DataTable datas;
            using (var conn = DBConnectionFactory.Create(Databases.Core))
            {
                // The promotion joins and filter are added only when the probe returned a value.
                // When they apply, a product with no promotion row passes, and a product linked to
                // a promotion passes only if both records are enabled, shown in RShop, and now
                // falls inside the pass product's time window or the window has no end.
                if (conn.ExecuteScalar(productPromotionCountStatement.ToSql()) != null)
                {
                    statement = statement.LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p1.uId")
                    .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                    .Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
                }


                // The count is taken from the filtered statement before ordering, limit and offset
                // are added. This way count covers every match, not just the page.
                var cs = statement.ToCount("p1.uid");

                // Each boolean comparison sorts descending, so exact FullBarcode, then pinyin,
                // then name matches come first. Offset is (pageNum - 1) * pageSize, so pageNum is
                // 1-based; for example, pageNum 3 with pageSize 20 skips 40 rows.
                statement = statement
                    .OrderBy("p1.FullBarcode = @Condition", desc: true)
                    .OrderBy("p1.pinyin=@Condition", desc: true)
                    .OrderBy("p1.name=@Condition", desc: true)
                    .OrderBy("p1.FullBarcode", desc: true)
                    .OrderBy("p1.pinyin", desc: true)
                  .Limit(pageSize)
                  .Offset((pageNum - 1) * pageSize);

                // The outer query loads full product rows for the paged uids. It attaches a preset
                // price only when one is enabled and now falls between its begin and end times,
                // and it falls back to 'defaultImage' when there is no cover image.
                var ss = SqlStatements.Select("p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice")
                      .From("product p")
                      .WhereIn("p.uid", statement)
                      .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                      .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1");
                // The keyword is bound once as @Condition. The same parameter serves both the page
                // query and the count statement cs, from which GetPageDatas fills count.
                datas = conn.GetPageDatas(ss, cs, out count, new SQLiteParameter("@Condition", keyword));

            }
            // The page is re-ranked in memory by OrderByKeyword and then by name, so the final
            // order within a page can differ from the SQL order that chose the page.
            var products = datas.ToObjects(row => PeltaLin.Domain.Objects.Product.CreateProduct(row), true).OrderBy(o => OrderByKeyword(o,keyword)).ThenBy(o => o.name);

            var pids = products.Select(p => p.uId).ToArray();
            // Copies non-empty RShop display names onto the page's products, using the same uids
            // the page was built from.
            SetRShopDisplayName(products, pids);

            SetProductCombProductItemStock(products);

            SetEstimateStock(products);

            var ticks = DataReportServicesFactory.DataReportService.SafeGetTickCount() - sw;
            if (ticks != 0)
            {
                DataReportServicesFactory.DataReportService.ReportValue(PeltaLin.Domain.Objects.DataReportKey.RK_MAINVIEW_SEARCH_PRODUCT_DB_COST, (long)ticks);
            }
            return products;
        }

        /// <summary>
        /// Looks up common attributes for the given uids and overwrites rShopDisplayName only when
        /// the attribute's value is non-empty. Each attribute finds its product with a linear scan,
        /// and attributes with no matching product are ignored.
        /// </summary>
        private void SetRShopDisplayName(IEnumerable<Product> products, long[] productUids)
        {
            var attributes = GetProductCommonAttributeByProductUIds(productUids);
            foreach (var attribute in attributes)
            {
                if (!string.IsNullOrEmpty(attribute.rShopDisplayName))
                {
                    var p = products.FirstOrDefault(o => o.uId == attribute.ProductUId);
                    if (p != null)
                    {
                        p.rShopDisplayName = attribute.rShopDisplayName;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a rank from 1 to 10, where lower sorts first. Exact matches rank 1 to 5, in the
        /// order pinyin, barcode or full barcode, attribute4, name, uid. Prefix matches rank 6 to
        /// 9, in the order pinyin, full barcode, attribute4, name. Anything else ranks 10.
        /// Comparisons ignore case under the current culture, so keyword "ab" against pinyin "ABC"
        /// gives 6.
        /// </summary>
        private int OrderByKeyword(Product p, string keyword)
        {
            // A null keyword becomes empty, so the StartsWith checks below match any non-null
            // field. In that case a product with a pinyin ranks 6.
            if (keyword == null) keyword = string.Empty;
            if (p.pinyin != null && string.Equals(p.pinyin, keyword, StringComparison.CurrentCultureIgnoreCase))//简拼符合关键字
            {
                return 1;
            }
            else if ((p.barcode != null && string.Equals(p.barcode, keyword, StringComparison.CurrentCultureIgnoreCase))
                || string.Equals(p.fullBarcode, keyword, StringComparison.CurrentCultureIgnoreCase))//条码完全符合关键字
            {
                return 2;
            }
            else if (p.attribute4 != null && string.Equals(p.attribute4, keyword, StringComparison.CurrentCultureIgnoreCase))//附加属性4完全符合关键字
            {
                return 3;
            }
            else if (p.name != null && string.Equals(p.name, keyword, StringComparison.CurrentCultureIgnoreCase))//产品名称完全符合关键字
            {
                return 4;
            }
            else if (p.uId.ToString() == keyword)//商品uid完全符合关键字
            {
                return 5;
            }
            else if (p.pinyin != null && p.pinyin.StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))//简拼片段
            {
                return 6;
            }
            else if (p.fullBarcode != null && p.fullBarcode.StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))//条码片段
            {
                return 7;
            }
            else if (p.attribute4 != null && p.attribute4.StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))//附加属性4片段
            {
                return 8;
            }
            else if (p.name != null && p.name.StartsWith(keyword, StringComparison.CurrentCultureIgnoreCase))//产品名称片段
            {
                return 9;
            }
            return 10;
        }

        /// <summary>
        /// 扫描称的搜索商品；只要能用扫描称精确的搜索出来并且带有扫描称的标识就行，其他的都不匹配
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="pageNum"></param>
        /// <param name="pageSize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public IEnumerable<Product> GetAIProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count)
        {
            // This search uses the same visibility and keyword filters as the general search. It
            // also requires the product to be weighing, counting or barcode-scale through the cate
            // and productCommonAttribute joins.
            var sw = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            var userconfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            var statement = SqlStatements.Select("DISTINCT p1.uid")
                .From("product p1")
                .LeftOuterJoin(new TableClause("productOption o"), "p1.uId = o.productUId")
                .LeftOuterJoin(new TableClause("cate p4"), "p4.productUid = p1.uId")
                .LeftOuterJoin(new TableClause("productCommonAttribute p5"), "p1.uId = p5.productUid")
                .Where("(p1.enable IS NULL OR p1.enable == 1)")
                .Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)")
                .Where("(IFNULL(p4.isWeighing, 0) == 1  or p4.isCounting=1 or p5.isbarcodescale = 1)")
                .Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ");


            // The category visibility filter applies here only through the HideCategoryProduct
            // setting, with no Fresh-industry condition.
            if (userconfigRepository.EqualsValue(UserConfigKeys.HideCategoryProduct, "0"))
            {
                statement = statement.LeftOuterJoin(new TableClause("categoryOption co"), "p1.categoryUId = co.categoryId")
                                     .LeftOuterJoin(new TableClause("category ca"), "p1.categoryUId = ca.uId")
                                     .Where("IFNULL(co.hideFromClient,0)=0 ");
            }

            //針對雲餐飲的餐廳版進行過濾
            if (userconfigRepository.EqualsValue(PeltaLin.Domain.Objects.UserConfigKeys.CashierTagProduct, "1"))
            {
                statement = statement.InnerJoin(new TableClause("productTag pt"), "pt.uid=pm.productTagUid AND pt.groupUid=10007")
                                     .InnerJoin(new TableClause("productTagMapping pm"), "pm.productUid=p1.uId");
            }

            // The promotion filter is applied for every industry except Fresh, without probing the
            // promotion table first.
            if (Objects.PosClientContext.IndustryVersion != IndustryVersion.Fresh)
            {
                statement = statement.LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p1.uId")
                       .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                       .Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
            }

            if (PeltaLin.Domain.Objects.PosClientContext.IsChineseFood)
                statement = statement.Where("((p1.attribute5 IS NULL OR p1.attribute5 = '') OR (p1.attribute5 IS NOT NULL AND p1.attribute7 = 1))");


            // The count is built from the shared filter before it is split into tiers, so it
            // counts each matching uid regardless of tier.
            var cs = statement.ToCount("p1.uid")
                              .Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ");

            // Tier 1 is an exact match on attribute4, name, Barcode, FullBarcode, pinyin or uid.
            // Each tier starts from a clone of the shared statement, so its extra Where and tier
            // column do not change the others.
            var orderBy_p1 = statement.Clone().Where("(p1.attribute4 =@Condition or p1.name =@Condition or p1.Barcode =@Condition or p1.FullBarcode =@Condition or p1.pinyin =@Condition or p1.uId = @Condition) ").Columns("1 AS tier");

            // Tier 2 is a prefix match, where the field starts with the keyword.
            var orderBy_p2 = statement.Clone().Where("(p1.attribute4 like @Condition||'%' or p1.name like @Condition||'%' or p1.FullBarcode like @Condition||'%' or p1.pinyin like @Condition||'%') ").Columns("2 AS tier");

            // Tier 3 uses '%_' so the keyword must occur after at least one leading character. It
            // catches substring matches that are not prefixes.
            var orderBy_p3 = statement.Clone().Where("(p1.attribute4 like '%_'||@Condition||'%' or p1.name like '%_'||@Condition||'%' or p1.FullBarcode like '%_'||@Condition||'%' or p1.pinyin like '%_'||@Condition||'%') ").Columns("3 AS tier");

            // Paging is applied to the union of the three tiers. A product can satisfy more than
            // one tier; it keeps its best one, and the page is cut from the uids in tier order.
            var statement2 = SqlStatements.Select("uid").From(orderBy_p1.Union(orderBy_p2, true).Union(orderBy_p3, true))
                .GroupBy("uid")
                .OrderBy("MIN(tier), uid")
                .Limit(pageSize)
                .Offset((pageNum - 1) * pageSize);

            // The outer query has the same shape as in the general search, but it takes its uid
            // set from the tiered and paged union.
            var ss = SqlStatements.Select("p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice")
                .From("product p")
                .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                .WhereIn("p.uid", statement2);

            DataTable datas;
            using (var conn = DBConnectionFactory.Create(Databases.Core))
            {
                datas = conn.GetPageDatas(ss, cs, out count, new SQLiteParameter("@Condition", keyword));
            }
            // The page chosen by tier order is then re-sorted in memory by OrderByKeyword and
            // name.
            var products = datas.ToObjects(row => PeltaLin.Domain.Objects.Product.CreateProduct(row), true)
                .OrderBy(o => OrderByKeyword(o, keyword))
                .ThenBy(o => o.name);

            SetProductCombProductItemStock(products);

            SetEstimateStock(products);

            var ticks = DataReportServicesFactory.DataReportService.SafeGetTickCount() - sw;
            if (ticks != 0)
            {
                DataReportServicesFactory.DataReportService.ReportValue(PeltaLin.Domain.Objects.DataReportKey.RK_MAINVIEW_SEARCH_PRODUCT_DB_COST, (long)ticks);
            }

            return products;
        }

        /// <summary>
        /// Runs a single query, with no inner uid page, and pages it through GetPageDatas with
        /// pageNum and pageSize. Its filters are broader than the other two searches. It excludes
        /// no-stock products, case products and their items (c2.uid must be null), attribute9
        /// values 1 and 3, and timing products. It applies the category and promotion filters
        /// unconditionally and also matches on series.
        /// </summary>
        public IEnumerable<Product> GetGPProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count)
        {
            // The ordernum column ranks matches as follows: exact pinyin -102, exact name -101,
            // exact barcode or FullBarcode -100, pinyin or name prefix -99, FullBarcode prefix
            // -98, and anything else 0.
            var statement = SqlStatements.Select("p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice, (\n" +
                "    case when p.pinyin =@Condition then -102 \n" +
                "    when p.name  =@Condition then -101\n" +
                "    when p.barcode =@Condition then -100 \n" +
                "    when p.FullBarcode =@Condition then -100 \n" +
                "    when p.pinyin like @Condition||'%' then -99\n" +
                "    when p.name  like @Condition||'%' then -99 \n" +
                "    when p.FullBarcode like @Condition||'%' then - 98\n" +
                "    else 0 end) ordernum")
                .From("product p")
                .LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
                .LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId")
                .LeftOuterJoin(new TableClause("category ca"), "p.categoryUId = ca.uId")
                .LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId")
                .LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
                .LeftOuterJoin(new TableClause("productcommonattribute p4"), "p.uid = p4.productUid")
                .LeftOuterJoin(new TableClause("caseProductItemForRetail c2"), "p.uid = c2.caseProductUid")
                .Where("(p.enable IS NULL OR p.enable == 1)\n                and ifnull(co.hideFromClient,0)=0 \n                AND (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)\n" +
                        "AND (p.nostock = 0 OR p.nostock is null) AND (p.isCaseProduct <> 1 OR p.isCaseProduct is null) AND (p.attribute9 Not In(1,3) OR p.attribute9 is null) AND (p4.isTiming = 0 OR p4.isTiming is null) AND c2.uid is null \n" +
                        "and  (ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null)))) \n" +
                        "and (p.barcode like '%'||@Condition||'%' or p.name like '%'||@Condition||'%' or p.FullBarcode like '%'||@Condition||'%' or p.series like '%'||@Condition||'%' or p.pinyin like '%'||@Condition||'%' or p.uId = @Condition) \n");

            // The count statement is built before the ORDER BY is attached.
            var cs = statement.ToCount();

            statement = statement.OrderBy("ordernum,p.pinyin,p.name,p.FullBarcode", desc: true);

            DataTable datas;
            using (var conn = DBConnectionFactory.Create(Databases.Core))
            {
                datas = conn.GetPageDatas(statement, cs, pageNum, pageSize, out count, new SQLiteParameter("@Condition", keyword));
            }
            // No in-memory re-ranking is done here, so products keep the order produced by the SQL
            // ORDER BY.
            var products = datas.ToObjects(row => PeltaLin.Domain.Objects.Product.CreateProduct(row), true);

            SetProductCombProductItemStock(products);

            SetEstimateStock(products);
            return products;
        }
    }
}
