/*
 * Queries the local SQLite product tables for several kinds of lookup: keyword and tag searches
 * that return paged products, lookups by full barcode or name, products that share attribute5, a
 * stock check on combo groups, common attributes and customer prices. Each query opens its own
 * connection, turns the DataTable rows into domain objects with their Create methods, and logs
 * errors through LoggerFactory. Two caches are shared state: productCommonAttributeCache, guarded
 * by productCommonAttributeCacheSyncState, and the static productCustomerPrices together with the
 * HasDesignatedCustomerProductCustomerPrice flag. RefreshCache maps a sync entity type name to the
 * refresh that matches it, so later reads go back to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using System.Data;
using PeltaLin.Infrastructure.Data;
using cn.dalrerio.peltalin.sync.entity;
using System.Data.Common;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class ProductRepository : IProductRepository, ICacheable
    {
        /// <summary>
        /// Runs a ranked, paged keyword search over enabled products and returns the products after
        /// their stock values are filled in. count receives the total number of matches as reported
        /// by GetPageDatas. When isShowCaseProduct is false, case products are left out of the
        /// results.
        /// </summary>
        public IEnumerable<Product> GetDIProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count, bool isShowCaseProduct = true)
        {
            // The CASE gives each row a rank from the first branch that matches. For example, a
            // product whose pinyin equals the keyword gets -102 even if its name also matches. A
            // row that only contains the keyword somewhere in a field gets 0. timePrice comes from
            // a preset price whose window contains the current local time. imgpath falls back to
            // 'defaultImage' when there is no cover image.
            global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement sql = SqlStatements.Select("p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime," +
                "ifnull(img.path, 'defaultImage') imgpath, c.price timePrice, (\n" +
                "    case when p.pinyin =@Condition then -102 \n" +
                "    when p.name  =@Condition then -101\n" +
                "    when p.barcode =@Condition then -100 \n" +
                "    when p.FullBarcode =@Condition then -100 \n" +
                "    when p.pinyin like @Condition||'%' then -99\n" +
                "    when p.name  like @Condition||'%' then -99 \n" +
                "    when p.FullBarcode like @Condition||'%' then - 98\n" +
                "    else 0 end) ordernum")
            .From("product p").LeftOuterJoin(new TableClause("ProductPresetPrice c"), "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime").LeftOuterJoin(new TableClause("categoryOption co"), "p.categoryUId = co.categoryId").LeftOuterJoin(new TableClause("category ca"), "p.categoryUId = ca.uId").LeftOuterJoin(new TableClause("productImage img"), "p.uId = img.productUId AND img.isCover = 1").LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId").LeftOuterJoin(new TableClause("PassProductPromotion p2"), "p2.productUid = p.uId").LeftOuterJoin(new TableClause("Passproduct p3"), "p3.uid = p2.passproductUid")
            .Where(@"(p.enable IS NULL OR p.enable == 1) AND (p.attribute9 Not In(1,3,5) OR p.attribute9 is null) 
                AND (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)
and  (ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null)))) 
and ((p.barcode like '%'||@Condition||'%' or p.name like '%'||@Condition||'%' or p.FullBarcode like '%'||@Condition||'%' or p.series like '%'||@Condition||'%' or p.pinyin like '%'||@Condition||'%' or p.uId = @Condition) or p.attribute4 = @Condition)
", false);
            // This filter is added before the count statement is derived from sql, so the count
            // and the page are built from the same conditions.
            if (!isShowCaseProduct)
                sql.Where(@"IFNULL(p.isCaseProduct, 0) <> 1", false);
            // The count statement is taken before the ORDER BY is added, so it carries no
            // ordering.
            global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement sqlCount = sql.ToCount();
            sql = sql.OrderBy(@"ordernum,p.pinyin,p.name,p.FullBarcode", true);

            DataTable dt;
            using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
            {
                // One @Condition parameter feeds every comparison in both the rank and the WHERE
                // clause, and GetPageDatas runs both the page query and the count query with it.
                dt = conn.GetPageDatas(sql, sqlCount, pageNum, pageSize, out count,
                    new SQLiteParameter("@Condition", keyword));
            }

            // Rows are mapped to products, and then SetProductCombProductItemStock and
            // SetEstimateStock run over that mapped sequence before it is returned.
            IEnumerable<Product> products = dt.ToObjects(row => Product.CreateProduct(row), true);
            SetProductCombProductItemStock(products);
            SetEstimateStock(products);

            return products;
        }

        /// <summary>
        /// 根据商品的Uid获取对于的商品属性。
        /// </summary>
        ///<param name="productUId">商品Uid</param>
        public ProductCommonAttribute GetProductCommonAttributeByProductUId(long productUId)
        {
            // Returns the cached attribute if one exists. Otherwise it queries by product uid and
            // caches the result under the uid's string form, for example 1001 becomes "1001".
            ProductCommonAttribute productCommonAttribute = null;
            
            // The lock is held across the database query. Concurrent callers therefore wait, and a
            // single query fills a missing entry.
            lock (productCommonAttributeCacheSyncState)
            {
                //利用商品属性缓存
                var cache = productCommonAttributeCache;
                // TryGetValue succeeds for any stored key, including one whose value is null. If
                // FirstOrDefault yields null for a product with no row, that null is cached too,
                // and later calls do not query again until the cache is refreshed.
                if (!cache.TryGetValue(productUId.ToString(), out productCommonAttribute))
                {                    
                    //缓存中没有找到，查询本地数据库
                    string sql = @"SELECT * FROM productCommonAttribute WHERE productUid = @productUid";

                    try
                    {
                        using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                        {
                            DataTable dt = conn.GetDataTable(sql, new SQLiteParameter("@productUid", productUId));
                            productCommonAttribute = dt.FirstOrDefault(row => ProductCommonAttribute.Create(row), true);
                            cache[productUId.ToString()] = productCommonAttribute;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and then thrown again, so callers still see the
                        // failure and nothing is cached for that uid.
                        LoggerFactory.GetLogger().ErrorAsync("查询商品属性时出错：" + ex.ToString());
                        throw ex;
                    }
                }
            }
            
            return productCommonAttribute;
        }
        /// <summary>
        /// 根据商品uids获取对于的商品属性。
        /// </summary>
        ///<param name="productUIds"></param>
        public IEnumerable<ProductCommonAttribute> GetProductCommonAttributeByProductUIds(long[] productUIds)
        {
            // The uids are written straight into the IN list as numbers. For example, {3, 7} gives
            // "productUid in (3,7)".
            string sql = @"SELECT * FROM productCommonAttribute WHERE productUid in ({0})";
            try
            {
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    // An empty array gives "in ()"; how SQLite handles that decides what this call
                    // does.
                    DataTable dt = conn.GetDataTable(string.Format(sql,string.Join(",",productUIds.Select(o => o.ToString()).ToArray()))); 
                    return dt.ToObjects(row => ProductCommonAttribute.Create(row), true);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品属性时出错：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 根据商品属性中的计时减重属性，查到所有开启的商品
        /// 为计算项
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductCommonAttribute> GetProductCommonAttributeByTiming()
        {
            // Returns every common attribute whose isTiming flag is 1. The left join adds the
            // product's sellPrice, which is null when no product row matches.
            string sql = @"SELECT a.*,p.sellPrice FROM productCommonAttribute a left join product p on a.productUid = p.uId WHERE a.isTiming = 1";
            try
            {
                // This connection comes from DBThreadConnection.GetThreadConnection, not from the
                // factory that the other queries use.
                using (Objects.DBThreadConnection conn = Objects.DBThreadConnection.GetThreadConnection())
                {
                    DataTable dt = conn.GetDataTable(sql);
                    return dt.ToObjects(row => ProductCommonAttribute.Create(row), true);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品属性时出错：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 根据Uid查询商品为计算项
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public ProductCommonAttribute GetProductCommonAttributeByTimingForProductUId(long productUId)
        {
            // Works like the timing query above but only for one product uid. The result comes
            // from FirstOrDefault.
            string sql = @"SELECT a.*,p.sellPrice FROM productCommonAttribute a left join product p on a.productUid = p.uId WHERE a.isTiming = 1 and productUid = @productUid";
            try
            {
                using (Objects.DBThreadConnection conn = Objects.DBThreadConnection.GetThreadConnection())
                {
                    DataTable dt = conn.GetDataTable(sql, new SQLiteParameter("@productUid", productUId));
                    return dt.FirstOrDefault(row => ProductCommonAttribute.Create(row), true);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品属性时出错：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// A uid above 0 removes only that product's entry. Zero or a negative uid swaps in a new
        /// empty dictionary, which drops all entries. Both happen under the same lock that the
        /// lookup uses.
        /// </summary>
        public void RefreshProductCommonAttributeCache(long productUid = 0)
        {
            lock (productCommonAttributeCacheSyncState)
            {
                if (productUid > 0)
                    productCommonAttributeCache.Remove(productUid.ToString());
                else
                    productCommonAttributeCache = new Dictionary<string, ProductCommonAttribute>();
            }
        }

        /// <summary>
        /// Compares the synced entity's type name with known sync types and runs the matching
        /// refresh. A name that matches none of them does nothing.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            if (syncEntityName == typeof(SyncCate).Name)
            {
                LoadWeighProductCache(true);
            }
            else if (syncEntityName == typeof(SyncProductTagExt).Name || syncEntityName == typeof(SyncProductTagMapping).Name)
            {
                RefreshTaxFeeRateCache();
            }
            else if (syncEntityName == typeof(SyncProductCommonAttribute).Name)
            {
                RefreshProductCommonAttributeCache();
            }
            else if (syncEntityName == typeof(SyncProductCustomerPrice).Name)
            {
                RefreshProductCustomerPrice();
            }
        }

        /// <summary>
        /// Returns one page of enabled products mapped to the given tag. The query groups by
        /// barcode, so each barcode appears once. isHideFromOrder selects which hide flags are
        /// applied.
        /// </summary>
        public IEnumerable<Product> GetProductByTagUids(long tagUid, int pageIndex, int pageSize, out int recordCount, bool isHideFromOrder = false)
        {
            global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement sql = SqlStatements.
                Select("b.*, min(b.Series) minSeries")
                .From(new TableClause("productTagMapping a"))
                .LeftOuterJoin(new TableClause("product b"), "a.productUid=b.uid")
                .LeftOuterJoin(new TableClause("productOption c"), "b.uId = c.productUId")
                .Where("a.productTagUid=@productTagUid and (b.enable IS NULL OR b.enable == 1) AND b.uid IS NOT NULL AND ((b.attribute5 IS NULL OR b.attribute5 = '') OR(b.attribute5 IS NOT NULL AND b.attribute7 = 1))", false)
                .GroupBy(new global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.GroupByClause("b.barcode"), false);

            if (isHideFromOrder)
            {
                sql = sql.Where("ifnull(c.hideFromEShop, 0) <> 1", false);
            }
            else
            {
                sql = sql.Where("(ifnull(c.hideFromOrder, 0) = 1 Or ifnull(c.hideFromEShop, 0) <> 1)", false);
            }

            // The grouped query is wrapped as a subquery, so count(*) counts the groups, meaning
            // distinct barcodes, and not the joined rows. It is built before ordering is applied.
            global::PeltaLin.Infrastructure.Data.SqlBuilder.Select.SelectStatement sqlCount = SqlStatements.Select("count(*)").From("(" + sql.ToSql() + ")");

            // The user config value picks the sort column. "1" to "4" each pick a fixed column.
            // Any other value, including a missing one, sorts by productOrder and falls back to
            // the name when productOrder is null.
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            switch (userConfigRepository.GetValue(UserConfigKeys.IsShowProdutcTagCategory))
            {
                case "1":
                    sql = sql.OrderBy("b.attribute4", true);
                    break;
                case "2":
                    sql = sql.OrderBy("b.pinyin", true);
                    break;
                case "3":
                    sql = sql.OrderBy("b.sellPrice", true);
                    break;
                case "4":
                    sql = sql.OrderBy("a.productTagOrder", true);
                    break;
                default:
                    sql = sql.OrderBy("ifnull(c.productOrder, b.name)", true);
                    break;
            }


            // recordCount starts at 0 and products starts as an empty list, so a failed query
            // still returns an empty page.
            recordCount = 0;
            List<Product> products = new List<Product>();

            try
            {
                DataTable dt;
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    dt = conn.GetPageDatas(sql, sqlCount, pageIndex, pageSize, out recordCount,
                        new SQLiteParameter("@productTagUid", tagUid));
                }

                products = dt.ToObjects(o => Product.CreateProduct(o), true).ToList();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers cannot tell a failure from a tag that has no
                // products.
                LoggerFactory.GetLogger().ErrorAsync("GetProduct：" + ex.ToString());
            }
            return products;
        }

        /// <summary>
        /// Returns enabled products whose fullBarcode matches exactly. An SQLiteException is logged
        /// and gives null, so callers must handle null as well as an empty result. Any other
        /// exception is logged and thrown again.
        /// </summary>
        public IEnumerable<Product> GetProductByFullBarcode(string fullBarcode)
        {
            string sql = @"SELECT *  FROM product
                WHERE (enable IS NULL OR enable == 1) AND fullBarcode = @fullBarcode";

            try
            {
                DataTable dt;
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@fullBarcode", fullBarcode));
                }

                return dt.ToObjects(o => Product.CreateProduct(o), true);
            }
            catch (SQLiteException sqlEx)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据fullBarcode查询商品信息时出错：" + sqlEx.ToString());
                return null;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据fullBarcode查询商品信息时出错(Ex)：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// The same input is bound to both parameters, so a row matches when either its fullBarcode
        /// or its name equals it exactly. The error handling is the same as in
        /// GetProductByFullBarcode.
        /// </summary>
        public IEnumerable<Product> GetProductByFullBarcodeOrName(string fullBarcodeOrName)
        {
            string sql = @"SELECT *  FROM product
                WHERE (enable IS NULL OR enable == 1) AND (fullBarcode = @fullBarcode Or name=@name)";

            try
            {
                DataTable dt;
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@fullBarcode", fullBarcodeOrName), new SQLiteParameter("@name", fullBarcodeOrName));
                }

                return dt.ToObjects(o => Product.CreateProduct(o), true);
            }
            catch (SQLiteException sqlEx)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据fullBarcode或name查询商品信息时出错：" + sqlEx.ToString());
                return null;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据fullBarcode或name查询商品信息时出错(Ex)：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Counts the products in the combo group whose nostock is null or 0. It returns true when
        /// that count is null or zero. For example, a group of three products that all have nostock
        /// = 1 gives count 0 and returns true.
        /// </summary>
        public bool IsPackageItemAllNotStock(long promotionComboGroupUId)
        {
            int nums = 0;
            string sql = @"SELECT count(uid) FROM product p, promotionCombo pc WHERE p.uid == pc.productUId AND (p.nostock IS NULL OR p.nostock == 0) AND pc.promotionComboGroupUId = @promotionComboGroupUId";

            try
            {
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    var count = conn.ExecuteScalar(sql, new SQLiteParameter("@promotionComboGroupUId", promotionComboGroupUId));
                    if (count == null || Convert.ToInt64(count) == 0)
                        return true;
                        
                    return false;
                }
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the final return, where nums is still 0,
                // so a failed query also returns true.
                LoggerFactory.GetLogger().ErrorAsync("获取是否套餐下商品均为服务类商品时出错：" + ex.ToString());
            }

            return nums == 0;
        }

        /// <summary>
        /// Returns the products that share attribute5 and have attribute8 = 1. Under SQL comparison
        /// rules, rows whose attribute9 is NULL fail the != test and are left out as well. Errors
        /// are logged and give an empty list.
        /// </summary>
        public IEnumerable<Product> GetMultiColorSizeProducts(string attribute5)
        {
            IEnumerable<Product> products = new List<Product>();

            string sql = "SELECT * FROM product WHERE attribute5=@attribute5 AND attribute8 = 1 And attribute9 != '5'";

            try
            {
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    DataTable dt = conn.GetDataTable(sql, new SQLiteParameter("@attribute5", attribute5));

                    products = dt.ToObjects(row => Product.CreateProduct(row), true);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取多颜色尺码商品时出错：" + ex.ToString());
            }

            return products;
        }

        /// <summary>
        /// Returns every product with the given attribute5, with no enable filter. Errors are
        /// logged and give an empty list.
        /// </summary>
        public IEnumerable<Product> GetMultiSpecificationProducts(string attribute5)
        {
            IEnumerable<Product> products = new List<Product>();

            string sql = "SELECT * FROM product WHERE attribute5=@attribute5";

            try
            {
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    DataTable dt = conn.GetDataTable(sql, new SQLiteParameter("@attribute5", attribute5));

                    products = dt.ToObjects(row => Product.CreateProduct(row), true);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取多规格商品时出错：" + ex.ToString());
            }

            return products;
        }

        /// <summary>
        /// 创建商品会员价缓存Key。
        /// </summary>
        /// <param name="productUId">商品Uid</param>
        /// <param name="customerCategoryUId">会员分类Uid</param>
        /// <param name="customerUid">会员Uid</param>
        /// <returns>缓存Key。</returns>
        private static string BuildProductCustomerPriceKey(long productUId, long customerCategoryUId, long customerUid)
        {
            // Builds the key as product, category and customer joined by underscores. For example,
            // (1001, 5, 0) gives "1001_5_0". A 0 in the category or customer position marks a
            // lookup that ignores that part.
            return string.Format("{0}_{1}_{2}", productUId, customerCategoryUId, customerUid);
        }
        /// <summary>
        /// 刷新商品会员价缓存。
        /// </summary>
        private static void RefreshProductCustomerPrice()
        {
            // Resetting the flag to null makes the next GetProductCustomerPrice count the
            // designated-customer rows again before any lookup.
            HasDesignatedCustomerProductCustomerPrice = null;
            productCustomerPrices.Clear();
        }
        /// <summary>
        /// 获取商品会员价。
        /// </summary>
        /// <param name="productUId">商品Uid</param>
        /// <param name="customerCategoryUId">会员分类Uid</param>
        /// <returns>如果没找到该商品的会员价格，则返回null；否则返回会员价格。</returns>
        public decimal? GetProductCustomerPriceNumber(long productUId, long customerCategoryUId, long customerUid)
        {
            // Returns only the price, or null when GetProductCustomerPrice finds no entry or
            // fails.
            var productCustomerPrice = this.GetProductCustomerPrice(productUId, customerCategoryUId, customerUid);
            return productCustomerPrice == null ? (decimal?)null : productCustomerPrice.Price;
        }

        /// <summary>
        /// 获取商品会员价。
        /// </summary>
        /// <param name="productUId">商品Uid</param>
        /// <param name="customerCategoryUId">会员分类Uid</param>
        /// <returns>会员分类优先。</returns>
        public ProductCustomerPrice GetProductCustomerPrice(long productUId, long customerCategoryUId, long customerUid)
        {
            // key keeps the last cache key tried below, and later code uses it for the callback's
            // lookups and for storing the result.
            string key;
            ProductCustomerPrice productCustomerPrice;
            // Customer-specific keys are tried only when designated-customer prices are known to
            // exist and a customer is given. The exact category and customer key comes first, then
            // (product, 0, customer). While the flag is still null, the else branch runs.
            if (HasDesignatedCustomerProductCustomerPrice == true && customerUid != 0)
            {
                key = BuildProductCustomerPriceKey(productUId, customerCategoryUId, customerUid);
                if (productCustomerPrices.TryGetValue(key, out productCustomerPrice))
                {
                    return productCustomerPrice;
                }

                key = BuildProductCustomerPriceKey(productUId, 0, customerUid);
                if (productCustomerPrices.TryGetValue(key, out productCustomerPrice))
                {
                    return productCustomerPrice;
                }
            }
            else
            {
                // Without designated-customer prices, the lookup uses the category key with
                // customer 0. For example, product 1001 in category 5 tries "1001_5_0".
                key = BuildProductCustomerPriceKey(productUId, customerCategoryUId, 0);
                if (productCustomerPrices.TryGetValue(key, out productCustomerPrice))
                {
                    return productCustomerPrice;
                }
            }

            // Selects the rows for this product whose category equals the given one or is 0 or
            // null, and whose customer is 0, null or equal to the given one.
            const string sql =
                "SELECT * FROM productCustomerPrice WHERE productUid = @productUId AND(" +
                "(categoryUid = @categoryUId or categoryUid = 0 or categoryUid is null) and" +
                "(customerUid = 0 or customerUid is null or customerUid = @customerUid))";
            try
            {
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    // The flag is computed at most once between refreshes. It becomes true only
                    // when at least one row has a non-zero customerUid, and it stays false when
                    // the count is null or 0.
                    if (!HasDesignatedCustomerProductCustomerPrice.HasValue)
                    {
                        var result = conn.ExecuteScalar("SELECT Count(*) FROM productCustomerPrice where customerUid is not null and customerUid!=0");
                        HasDesignatedCustomerProductCustomerPrice = false;
                        if (result != null)
                        {
                            var count = (long)result;
                            if (count > 0)
                            {
                                HasDesignatedCustomerProductCustomerPrice = true;
                            }
                        }
                    }

                    DataTable dt = conn.GetDataTable(sql, new SQLiteParameter("@productUId", productUId),
                        new SQLiteParameter("@categoryUId", customerCategoryUId),
                        new SQLiteParameter("@customerUid", customerUid));

                    bool hasKey = false;
                    ProductCustomerPrice lastProductCustomerPrice = null;
                    // For each row that ToObjects converts, the current key is looked up in the
                    // cache. On a hit, hasKey is set, and when a customer is given the key is
                    // re-chosen from the row's and the cached entry's CustomerUid.
                    // lastProductCustomerPrice ends up holding the last row.
                    dt.ToObjects(row =>
                    {
                        var csw = ProductCustomerPrice.Create(row);
                        if (productCustomerPrices.TryGetValue(key, out productCustomerPrice))
                        {
                            hasKey = true;
                            if (customerUid > 0)
                            {
                                if (csw.CustomerUid == customerUid)
                                {
                                    key = BuildProductCustomerPriceKey(productUId, customerCategoryUId, customerUid);
                                }
                                else if (csw.CustomerUid <= 0 && productCustomerPrice.CustomerUid > 0)
                                {
                                    key = BuildProductCustomerPriceKey(productUId, 0, customerUid);
                                }
                                else
                                {
                                    key = BuildProductCustomerPriceKey(productUId, customerCategoryUId, 0);
                                }
                            }
                        }

                        lastProductCustomerPrice = csw;
                        return csw;
                    }, true);

                    // When no lookup hit, the last row is stored under key through AddOrUpdate and
                    // returned. With no rows, that is null. The update callback returns the
                    // existing value.
                    if (!hasKey)
                    {
                        productCustomerPrices.AddOrUpdate(key, lastProductCustomerPrice, (s, p) => p);
                        return lastProductCustomerPrice;
                    }

                    // On a hit, the result is whatever value the last row's cache lookup put in
                    // productCustomerPrice.
                    return productCustomerPrice;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and gives null, which GetProductCustomerPriceNumber passes
                // on as no price.
                LoggerFactory.GetLogger().ErrorAsync("获取商品会员价时出错：" + ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// 获取商品多级会员价
        /// </summary>
        /// <param name="productUId">商品uid</param>
        /// <returns></returns>
        public IEnumerable<ProductCustomerPrice> GetProductCustomerPrices(long productUId)
        {
            // This local list is separate from the static cache that has the same name. It starts
            // empty, so a failed query returns an empty list.
            List<ProductCustomerPrice> productCustomerPrices = new List<ProductCustomerPrice>();
            // Returns every customer price row for the product, with the category name joined in.
            // The name is null when no category matches.
            string sql = "SELECT pcp.*, cc.name as categoryName FROM productCustomerPrice pcp LEFT JOIN customerCategory cc ON pcp.categoryUid = cc.uid WHERE pcp.productUid = @productUId";
            try
            {
                using (Objects.DBThreadConnection conn = Objects.DBConnectionFactory.Create())
                {
                    DataTable dt = conn.GetDataTable(sql, new SQLiteParameter("@productUId", productUId));
                    productCustomerPrices = dt.ToObjects(row => ProductCustomerPrice.CreateProductWithCategoryName(row), true).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取商品多级会员价时出错：" + ex.ToString());
            }

            return productCustomerPrices;
        }
    }
}
