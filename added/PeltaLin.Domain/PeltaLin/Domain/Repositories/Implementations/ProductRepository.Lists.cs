/*
 * Reads and updates products in the AppData database for listings, stock, weighed products and
 * barcode scales. Most reads go through Query or QueryProducts, which open a fresh connection, map
 * each DataRow and turn an SQLiteException into a logged empty list. Uid lists become numbered
 * parameters through AddUids, which also drops duplicates. Scale reads all pass through
 * QueryScaleProducts, which puts ScaleProductCondition before the caller's selection, and their
 * tables are shaped by GetTransferProductDto. The weighed-product set is a static cache built
 * under a lock on first use and rebuilt only on request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The IProductRepository members held in none of the parts' ProductRepository files: product
    /// lists by uid, series and stock, the weighed-product cache (cate.isWeighing = 1), stock updates
    /// and the barcode-scale selections (enabled products with a PLU code and a 7-digit barcode, or
    /// 5 digits while the shop identification code is on).
    /// </summary>
    public partial class ProductRepository
    {
        /// <summary>
        /// True when the product is hidden from orders or not hidden from the e-shop; with no
        /// productOption row both ifnull give 0, so the product stays in range. Example:
        /// hideFromOrder null and hideFromEShop 1 give 0 = 1 false and 1 &lt;&gt; 1 false, so it is
        /// left out.
        /// </summary>
        private const string SaleRangeCondition = "(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)";

        /// <summary>
        /// Rows read with this list hold only these columns for Product.CreateProduct to map.
        /// </summary>
        private const string SimpleColumns = "p.uId,p.name,p.barcode,p.fullBarcode,p.sellPrice,p.buyPrice,p.stock,p.categoryUId,p.attribute4,p.attribute5,p.enable";

        /// <summary>
        /// Shared by all instances; null until LoadWeighProductCache first runs, then replaced as a
        /// whole set on each reload rather than changed in place.
        /// </summary>
        private static HashSet<long> weighProductCache;

        /// <summary>
        /// Whether any customer has a designated product price: null until the first lookup
        /// after a refresh (RefreshProductCustomerPrice), then true or false.
        /// </summary>
        private static bool? HasDesignatedCustomerProductCustomerPrice;

        public IEnumerable<PassProductPromotion> GetPassProductPromotionByProductUids(IEnumerable<long> productUids)
        {
            // UidParameters drops duplicates; no parameters means the list was null or empty, so
            // the query is skipped.
            var parameters = UidParameters(productUids, out var inList);
            if (parameters.Length == 0)
            {
                return new PassProductPromotion[0];
            }
            // Only enable = 1 counts here; a null enable is not taken as enabled, unlike in the
            // product reads.
            return Query($"SELECT * FROM PassProductPromotion WHERE enable = 1 AND productUid IN ({inList})", PassProductPromotion.Create, parameters);
        }

        public IEnumerable<Product> GetPoductList()
        {
            // Throughout this class an enable of null or 1 counts as enabled; SQLite accepts == as
            // =.
            return QueryProducts("SELECT p.* FROM product p WHERE (p.enable IS NULL OR p.enable == 1)");
        }

        public IEnumerable<Product> GetPoductListSimpleColumn()
        {
            return QueryProducts($"SELECT {SimpleColumns} FROM product p WHERE (p.enable IS NULL OR p.enable == 1)");
        }

        public IEnumerable<Product> GetPoductListByFullBarcode(string fullBarcode)
        {
            return GetProductByFullBarcode(fullBarcode);
        }

        /// <summary>
        /// Disabled products are included: the uids come from tickets and labels already made.
        /// </summary>
        public IEnumerable<Product> GetPoductListByUids(IEnumerable<long> uIds)
        {
            var parameters = UidParameters(uIds, out var inList);
            // Example: uids [7, 7, 12] give "p.uId IN (@u0,@u1)", with no enable filter.
            return parameters.Length == 0 ? new List<Product>() : QueryProducts($"SELECT p.* FROM product p WHERE p.uId IN ({inList})", parameters);
        }

        public IEnumerable<Product> GetSimpleProductListByUids(IEnumerable<long> uIds)
        {
            var parameters = UidParameters(uIds, out var inList);
            return parameters.Length == 0 ? new List<Product>() : QueryProducts($"SELECT {SimpleColumns} FROM product p WHERE p.uId IN ({inList})", parameters);
        }

        public IEnumerable<Product> GetSalePoductListByUids(IEnumerable<long> uIds)
        {
            var parameters = UidParameters(uIds, out var inList);
            // Products must be enabled and within SaleRangeCondition; the LEFT JOIN keeps products
            // that have no productOption row.
            return parameters.Length == 0
                ? new List<Product>()
                : QueryProducts($@"SELECT p.* FROM product p LEFT JOIN productOption o ON p.uId = o.productUId
                    WHERE (p.enable IS NULL OR p.enable == 1) AND {SaleRangeCondition} AND p.uId IN ({inList})", parameters);
        }

        /// <summary>
        /// The products sharing the SPU (attribute5) of the product with this barcode, or that product
        /// alone when it has none.
        /// </summary>
        public IEnumerable<Product> GetSeriesPoductList(string barcode)
        {
            // A null lookup result leaves spu null; otherwise the first non-empty attribute5 among
            // the barcode's matches is used, so the overload below falls back to the barcode when
            // none has one.
            var spu = GetProductByBarcode(barcode)?.Select(p => p.attribute5).FirstOrDefault(a => !string.IsNullOrEmpty(a));
            return GetSeriesPoductList(barcode, spu);
        }

        /// <summary>
        /// Enabled products of the SPU (attribute5); without an SPU, the product with the barcode.
        /// The SPU's own entry (barcode equal to the SPU) is listed only with displayspu.
        /// </summary>
        public IEnumerable<Product> GetSeriesPoductList(string barCode, string spu, bool displayspu = false, bool isHideFromOrder = false)
        {
            var sql = "SELECT p.* FROM product p LEFT JOIN productOption o ON p.uId = o.productUId WHERE (p.enable IS NULL OR p.enable == 1)";
            // Both parameters are always bound, so the SQL may use either one.
            sql += string.IsNullOrEmpty(spu) ? " AND p.barcode = @barcode" : " AND p.attribute5 = @spu";
            if (!string.IsNullOrEmpty(spu) && !displayspu)
            {
                // Example: SPU "A100" with products barcoded A100, A100-1 and A100-2, all carrying
                // attribute5 A100, lists only A100-1 and A100-2.
                sql += " AND p.barcode <> @spu";
            }
            if (isHideFromOrder)
            {
                // ifnull keeps products with no productOption row or a null hideFromOrder.
                sql += " AND ifnull(o.hideFromOrder, 0) <> 1";
            }
            return QueryProducts(sql, new SQLiteParameter("@barcode", barCode), new SQLiteParameter("@spu", spu));
        }

        public IEnumerable<Product> GetProductForAppointment()
        {
            // No caller uses it and no part says which products take appointments.
            throw new NotSupportedException("GetProductForAppointment");
        }

        public bool HasProductByBarcode(string barCode, bool includeDisabled = true)
        {
            // By default every row counts, disabled and deleted ones included; with
            // includeDisabled false only an enable of null or 1 counts.
            var sql = "SELECT count(*) FROM product WHERE barcode = @barcode" + (includeDisabled ? "" : " AND (enable IS NULL OR enable == 1)");
            using (var db = DBConnectionFactory.Create(Databases.AppData))
            {
                return Convert.ToInt64(db.ExecuteScalar(sql, new SQLiteParameter("@barcode", barCode))) > 0;
            }
        }

        public bool IsWeighProduct(long productUId)
        {
            // Loads the cache on first use; after that the answer is a set lookup with no database
            // access.
            LoadWeighProductCache();
            return weighProductCache.Contains(productUId);
        }

        public void LoadWeighProductCache(bool reload = false)
        {
            // The lock lets one thread build the set, and the check inside it makes concurrent
            // first calls load only once.
            lock (weighProductCacheSyncState)
            {
                if (weighProductCache != null && !reload)
                {
                    return;
                }
                // The set is built apart and assigned at the end, so readers never see a
                // half-filled cache.
                var uids = new HashSet<long>();
                try
                {
                    using (var db = DBConnectionFactory.Create(Databases.AppData))
                    {
                        foreach (DataRow row in db.GetDataTable("SELECT productUid FROM cate WHERE isWeighing = 1").Rows)
                        {
                            uids.Add(row.GetValue<long>("productUid"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure the rows read so far, often none, are still stored, so
                    // IsWeighProduct answers false for the rest until a call with reload true.
                    LoggerFactory.GetLogger().ErrorAsync("加载称重商品缓存时出错：" + ex);
                }
                weighProductCache = uids;
            }
        }

        public IEnumerable<long> GetProductUidsWithSellOff()
        {
            return Query("SELECT productUid FROM cate WHERE sellState = 1", row => row.GetValue<long>("productUid"));
        }

        public IEnumerable<Product> GetProductForLowStocks()
        {
            // A null stock or minStock makes the comparison null, so such products are left out.
            return QueryProducts("SELECT p.* FROM product p WHERE (p.enable IS NULL OR p.enable == 1) AND p.stock < p.minStock");
        }

        public IEnumerable<Product> GetProductForLowStocks(int pageNum, int pageSize, out int count)
        {
            try
            {
                // Ordering by uId gives the pages a fixed order across calls.
                var select = SqlStatements.Select("p.*").From("product p")
                    .Where("(p.enable IS NULL OR p.enable == 1)").Where("p.stock < p.minStock").OrderBy("p.uId", true);
                using (var db = DBConnectionFactory.Create(Databases.AppData))
                {
                    return db.GetPageDatas(select, pageNum, pageSize, out count).ToObjects(row => Product.CreateProduct(row), true);
                }
            }
            catch (SQLiteException ex)
            {
                // Only SQLite errors are caught here; they yield a count of zero and no products.
                LoggerFactory.GetLogger().ErrorAsync("查询库存不足商品时出错：" + ex);
                count = 0;
                return new Product[0];
            }
        }

        public IEnumerable<BatchProduct> GetQualityGuaranteePeriodRemind(int remainingTime, int pageNum, int pageSize, out int count)
        {
            // No caller uses it; BatchProduct has no members in any part to fill.
            throw new NotSupportedException("GetQualityGuaranteePeriodRemind");
        }

        public IEnumerable<BatchProduct> GetQualityGuaranteePeriodProduct(int remainingTime, int pageNum, int pageSize, out int count)
        {
            throw new NotSupportedException("GetQualityGuaranteePeriodProduct");
        }

        public IEnumerable<BatchProduct> GetQualityGuaranteePeriodProductBatch(int remainingTime, long uId)
        {
            throw new NotSupportedException("GetQualityGuaranteePeriodProductBatch");
        }

        public bool ModifyStockByProductId(Dictionary<long, decimal> dictPS)
        {
            // Each entry becomes one UPDATE; a uid with no row changes nothing and still counts as
            // success.
            return UpdateProducts(dictPS.Select(p => new[] { new SQLiteParameter("@uId", p.Key), new SQLiteParameter("@stock", p.Value) }),
                "UPDATE product SET stock = @stock WHERE uId = @uId");
        }

        public bool ModifyStockAndBuyPriceByProducts(List<Product> products)
        {
            // Only stock and buyPrice are written, taken from each product object.
            return UpdateProducts(products.Select(p => new[] { new SQLiteParameter("@uId", p.uId), new SQLiteParameter("@stock", p.stock), new SQLiteParameter("@buyPrice", p.buyPrice) }),
                "UPDATE product SET stock = @stock, buyPrice = @buyPrice WHERE uId = @uId");
        }

        public List<long> GetScaleValidCategories()
        {
            // ScaleProductCondition refers only to p and b, so the productCommonAttribute join is
            // enough; DISTINCT lists each category once.
            return Query($"SELECT DISTINCT p.categoryUId FROM product p LEFT JOIN productCommonAttribute b ON b.productUid = p.uId WHERE {ScaleProductCondition()}",
                row => row.GetValue<long>("categoryUId"));
        }

        /// <summary>
        /// Scale products of the categories, plus the listed products when a list is given.
        /// </summary>
        public List<ProductForBarcodeScaleDto> GetProductForBarcodeScaleDevice(List<long> categories, List<long> products = null, bool isTSDiscountPrice = false)
        {
            var parameters = new List<SQLiteParameter>();
            // Categories take names @c0, @c1 and so on, and products @p0 and so on, so both lists
            // share one parameter array; an empty category list gives IN (NULL), which matches
            // nothing.
            var selection = "p.categoryUId IN (" + AddUids(parameters, "@c", categories) + ")";
            if (products != null)
            {
                // The brackets keep the OR as one term after ScaleProductCondition is joined with
                // And. Example: categories [3] and products [8] give "(p.categoryUId IN (@c0) OR
                // p.uId IN (@p0))".
                selection = "(" + selection + " OR p.uId IN (" + AddUids(parameters, "@p", products) + "))";
            }
            var table = QueryScaleProducts(selection, parameters.ToArray());
            // The joins can give several distinct rows for one product, such as more than one unit
            // or image row, so grouping by uid keeps the first row for the extra columns.
            var rows = table.Rows.Cast<DataRow>().GroupBy(r => r.GetValue<long>("uid")).ToDictionary(g => g.Key, g => g.First());
            return GetTransferProductDto(table, isTSDiscountPrice).Select(dto =>
            {
                // The row of the same uid supplies the unit, dates and counting flag for the
                // product.
                var row = rows[dto.Uid];
                return new ProductForBarcodeScaleDto
                {
                    uid = dto.Uid,
                    categoryUid = dto.CategoryUid,
                    sellPrice = dto.SellPrice,
                    barcode = dto.Barcode,
                    name = dto.Name,
                    PluCode = dto.PluCode,
                    baseUnitName = row.GetValue<string>("baseUnitName"),
                    productionDate = row.GetNullableValue<DateTime>("productionDate"),
                    shelfLife = row.GetValue<long>("shelfLife"),
                    isCounting = row.GetNullableValue<int>("isCounting")
                };
            }).ToList();
        }

        /// <summary>
        /// Scale products whose name, pinyin, barcode or PLU code contains the text. With
        /// canPrecision an exact barcode or PLU code hit is returned alone.
        /// </summary>
        public List<TransferProductDto> GetProductMatchingForScale(string conditions, bool isTSDiscountPrice = false, bool isHide = false, bool canPrecision = true, int maxQueryCount = -1)
        {
            // Null text becomes an empty string; the exact search then finds nothing, since scale
            // products need a non-empty PLU code and a 5 or 7 character barcode, while the
            // contains search matches every scale product with a non-null name.
            var condition = new SQLiteParameter("@condition", conditions ?? string.Empty);
            var hide = isHide ? " AND " + SaleRangeCondition : string.Empty;
            // A zero or negative maxQueryCount, the default -1, sets no limit; LIMIT can be
            // appended here because QueryScaleProducts puts the selection last in its SQL.
            var limit = maxQueryCount > 0 ? " LIMIT " + maxQueryCount : string.Empty;
            if (canPrecision)
            {
                // Example: text "1234567" equal to a barcode returns that product alone, even when
                // other names contain it; with no exact hit the contains search below runs.
                var exact = GetTransferProductDto(QueryScaleProducts("(p.barcode = @condition OR b.pluCode = @condition)" + hide + limit, condition), isTSDiscountPrice);
                if (exact.Count > 0)
                {
                    return exact;
                }
            }
            // SQLite's || builds '%text%', and LIKE ignores case for ASCII letters, so "app" finds
            // "Apple".
            var like = "(p.name like '%'||@condition||'%' or p.pinyin like '%'||@condition||'%' or p.barcode like '%'||@condition||'%' or b.pluCode like '%'||@condition||'%')";
            return GetTransferProductDto(QueryScaleProducts(like + hide + limit, condition), isTSDiscountPrice);
        }

        public List<TransferProductDto> GetTransferProductForScale(long[] productUids, bool isTSDiscountPrice = false)
        {
            var parameters = new List<SQLiteParameter>();
            // Null or empty input returns at once without a query.
            if (productUids == null || productUids.Length == 0)
            {
                return new List<TransferProductDto>();
            }
            return GetTransferProductDto(QueryScaleProducts("p.uId IN (" + AddUids(parameters, "@p", productUids) + ")", parameters.ToArray()), isTSDiscountPrice);
        }

        /// <summary>
        /// A 5-digit scale barcode gets the shop identification code in front, making the 7 digits
        /// the scale prints; other barcodes are sent as they are.
        /// </summary>
        private static string GetBarcode(string barcode, string identificationCode)
        {
            // Example: code "12" and barcode "34567" give "1234567"; a 7-digit barcode or an empty
            // code leaves the barcode as it is.
            return !string.IsNullOrEmpty(identificationCode) && barcode != null && barcode.Length == 5 ? identificationCode + barcode : barcode;
        }

        /// <summary>
        /// The preset price of the current period (timePrice) when there is one, else the sell price.
        /// </summary>
        private static decimal GetCurrentPriceForBarcodeScaleDevice(DataRow row)
        {
            // Example: a timePrice of 8.5 wins over a sellPrice of 10; with no active preset price
            // the join gives null and 10 is used.
            return row.GetNullableValue<decimal>("timePrice") ?? row.GetValue<decimal>("sellPrice");
        }

        private string ScaleProductCondition()
        {
            // Checked on every call, so turning the identification code on or off takes effect on
            // the next query; 5-digit barcodes qualify only while it is on.
            var length = freshIdentificationCodeService.IsOpenIdentificationCode() ? "(length(p.barcode) = 7 or length(p.barcode) = 5)" : "length(p.barcode) = 7";
            // The productCommonAttribute join must carry the alias b for this condition.
            return "(p.enable IS NULL OR p.enable == 1) and b.pluCode is not null and b.pluCode!='' And " + length;
        }

        private DataTable QueryScaleProducts(string selection, params SQLiteParameter[] parameters)
        {
            // Only a preset price whose begin and end enclose the current local time joins, and
            // only the cover image; the base unit comes through the productUnitExchange row with
            // isBase = 1 whose enable is not -1.
            var sql = $@"Select DISTINCT p.uId,p.name,p.barcode,p.sellPrice,p.productionDate,p.shelfLife,u.name baseUnitName,b.pluCode,c.price timePrice,img.path,ca.uId categoryUid,ca.name categoryName,t.isCounting from product p
left join ProductPresetPrice c on c.productUid=p.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime 
left join productimage img on p.uId=img.productUId and isCover = 1 
left join productCommonAttribute b on b.productUid = p.uid
LEFT JOIN productOption o ON p.uId = o.productUId
LEFT JOIN category ca ON p.categoryUId = ca.uId
LEFT JOIN cate t ON t.productUid = p.uId
LEFT JOIN productUnitExchange e ON e.productUid = p.uId And e.isBase = 1 And ifnull(e.enable, 0) <> -1
LEFT JOIN productUnit u ON u.uid = e.productUnitUid
Where {ScaleProductCondition()} And {selection}";
            using (var db = DBConnectionFactory.Create(Databases.AppData))
            {
                // The table is filled before the connection is disposed, so it stays usable after
                // return.
                return db.GetDataTable(sql, parameters);
            }
        }

        private bool UpdateProducts(IEnumerable<SQLiteParameter[]> rows, string sql)
        {
            // A failing statement stops the loop; the error is logged and false is returned.
            try
            {
                using (var db = DBConnectionFactory.Create(Databases.AppData))
                {
                    foreach (var parameters in rows)
                    {
                        db.ExecuteNonQuery(sql, parameters);
                    }
                }
                // An empty sequence of rows still returns true.
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改商品库存时出错：" + ex);
                return false;
            }
        }

        private static List<Product> QueryProducts(string sql, params SQLiteParameter[] parameters)
        {
            return Query(sql, row => Product.CreateProduct(row), parameters);
        }

        private static List<T> Query<T>(string sql, Func<DataRow, T> create, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var db = DBConnectionFactory.Create(Databases.AppData))
                {
                    // Only SQLiteException is caught; other exception types reach the caller.
                    return db.GetDataTable(sql, parameters).ToObjects(create, true).ToList();
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品信息时出错：" + ex);
                return new List<T>();
            }
        }

        private static SQLiteParameter[] UidParameters(IEnumerable<long> uids, out string inList)
        {
            var parameters = new List<SQLiteParameter>();
            // The placeholder list comes back through inList, so callers put it in the IN clause
            // and bind the returned array with it.
            inList = AddUids(parameters, "@u", uids);
            return parameters.ToArray();
        }

        private static string AddUids(List<SQLiteParameter> parameters, string prefix, IEnumerable<long> uids)
        {
            var names = new List<string>();
            // Duplicates are skipped before naming, so names stay consecutive: [5, 5, 9] with
            // prefix "@u" gives "@u0,@u1".
            foreach (var uid in (uids ?? Enumerable.Empty<long>()).Distinct())
            {
                var name = prefix + names.Count;
                names.Add(name);
                parameters.Add(new SQLiteParameter(name, uid));
            }
            // "NULL" keeps an empty "IN ()" out of the SQL, and IN (NULL) matches no row.
            return names.Count == 0 ? "NULL" : string.Join(",", names);
        }
    }
}
