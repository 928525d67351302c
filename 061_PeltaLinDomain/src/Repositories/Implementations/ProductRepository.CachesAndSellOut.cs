/*
 * Holds the part of the product repository that reads from the thread-local SQLite database
 * (Databases.ThreadData) for sell-out checks, limits on selling below zero stock, AI product and
 * quality-control lookups, keyword search and barcode rules. It also declares static caches and
 * their lock objects, which every repository instance shares. Each query method opens its own
 * connection, copies the result into a DataTable and closes the connection before mapping rows to
 * objects. Some methods catch errors, log them and return an empty or unchanged result. The others
 * let database errors reach the caller.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class ProductRepository : IProductRepository, ICacheable
    {
        /// <summary>
        /// Static, so one lock object is shared by all instances of the repository.
        /// </summary>
        private static object weighProductCacheSyncState = new object();

        private static object taxFeeRatesCacheSyncState = new object();
        /// <summary>
        /// Keyed by string with a nullable rate, so a key can be stored with a null value. Access
        /// should be guarded by taxFeeRatesCacheSyncState.
        /// </summary>
        private static Dictionary<string, decimal?> taxFeeRatesCache = new Dictionary<string, decimal?>();

        private static object productCommonAttributeCacheSyncState = new object();
        private static Dictionary<string, ProductCommonAttribute> productCommonAttributeCache = new Dictionary<string, ProductCommonAttribute>();

        /// <summary>
        /// A ConcurrentDictionary, so concurrent reads and writes need no separate lock object,
        /// unlike the two caches above.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ProductCustomerPrice> productCustomerPrices = new ConcurrentDictionary<string, ProductCustomerPrice>();

        private IFreshIdentificationCodeService freshIdentificationCodeService =
            ObjectsContainer.GetObject<IFreshIdentificationCodeService>();

        /// <summary>
        /// Returns true only when all three conditions hold: the first product matching the full
        /// barcode is in the sell-off uid set, the industry version is Catering or ChinaeseFood,
        /// and its stock is zero or less. For example, a listed product with stock 0 returns true,
        /// and the same product with stock 2 returns false.
        /// </summary>
        public bool IsSellOutByBarCode(string fullBarCode)
        {
            var flag = false;

            // Resolves the repository through ObjectsContainer rather than calling this instance
            // directly.
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var products = productRepository.GetProductByFullBarcode(fullBarCode);

            // Only the first match counts when several products share the barcode. A null or empty
            // result leaves the flag false.
            var product = products?.FirstOrDefault();

            if (product != null)
            {
                var productId = GetProductUidsWithSellOff();
                if (productId.Contains(product.uId)
                    && (PosClientContext.IndustryVersion == IndustryVersion.Catering
                        || PosClientContext.IndustryVersion == IndustryVersion.ChinaeseFood))
                {
                    if (product.stock <= 0)
                    {
                        flag = true;
                    }
                }
            }

            return flag;
        }

        public IEnumerable<Product> GetSellOffProductByCate()
        {
            var list = new List<Product>();
            // Selects enabled products whose category row has sellState 1. Missing option values
            // count as 0 through ifnull. A product with no productOption row therefore passes the
            // hide test, because its hideFromEShop becomes 0.
            var statement = SqlStatements.Select("p.*").
                From("cate c").
                InnerJoin(new TableClause("product p"), "c.productUid = p.uid").
                LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId").
                Where("c.sellState = 1 and p.enable!=0 and (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1) ");

            try
            {
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.ThreadData))
                {
                    dt = connection.GetDataTable(statement);
                    // The list is replaced only after every row maps. If anything throws, the
                    // caller gets the empty list.
                    list = dt.ToObjects(row => Product.CreateProduct(row)).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取已沽清的商品列表失败！", ex);
            }

            return list;
        }

        /// <summary>
        /// 获取称重商品的商品等量商品UID
        /// </summary>
        /// <param name="productUid">称重商品UID</param>
        /// <returns>等量商品UID</returns>
        public long? GetWeighPortionItemUid(long productUid)
        {
            // Takes combo items with deductType 1 whose parent product is enabled (enable is NULL
            // or 1) and matches the uid.
            string statement = $@"SELECT b.combItemProductUid FROM combproductitem b inner join product a on b.combProductUid=a.uid WHERE b.deductType=1 And a.uid ='{productUid}' And (a.enable IS NULL OR a.enable == 1)";

            DataTable dt;
            using (var connect = DBConnectionFactory.Create(Databases.ThreadData))
            {
                dt = connect.GetDataTable(statement);
            }
            // Reads combItemProductUid from the first row, with 0L as the fallback value for that
            // column.
            var value = dt.FirstOrDefault(row =>
                row.GetValue("combItemProductUid", 0L), true);
            return value;
        }

        /// <summary>
        /// 禁止沽空销售检测
        /// </summary>
        /// <param name="productUid">商品UID</param>
        /// <param name="categoryUid">商品分类UID</param>
        /// <returns>检测结果</returns>
        public bool DisableSaleBelowZeroForProduct(long productUid, long? categoryUid = null)
        {
            // 当前餐饮版、鲜花版、餐饮美食版、烘焙版专用功能
            if (PosClientContext.IndustryVersion != IndustryVersion.Fresh
                && PosClientContext.IndustryVersion != IndustryVersion.Catering
                && PosClientContext.IndustryVersion != IndustryVersion.ChinaeseFood
                && PosClientContext.IndustryVersion != IndustryVersion.Baking)
            {
                return true;
            }

            // 不存在商品,返回允许通行
            if (productUid == 0)
            {
                return true;
            }

            // 单品UID 没传值的时候,重查一次
            if (categoryUid == null)
            {
                var product = this.GetProductByUId(productUid);
                // If the product cannot be found, the category uid falls back to 0.
                var realCategoryUid = product?.categoryUId ?? 0L;
                categoryUid = realCategoryUid;
            }

            // Each enabled setting row of the current user is left-joined to those of its items
            // that name this category or this product. A setting with no matching item still
            // yields one row.
            var statement = SqlStatements.Select("uid,isIncludeAll,entityType,includeType,categoryUid,productUid")
                                .From("ProductLimitStockSetting s")
                                .LeftOuterJoin("ProductLimitStockSettingItem st", "st.settingUid = s.uid And st.settingUserId = s.userId And (st.categoryUid =@categoryUid or st.productUid =@productUid)")
                                .Where("enable =1 And userId =@userid");

            DataTable dt;
            using (var connection = DBConnectionFactory.Create(Databases.ThreadData))
            {
                // If there is no signed-in account, @userid is null. Then "userId = null" matches
                // nothing in SQL, no rows come back, and the method returns true.
                dt = connection.GetDataTable(statement,
                    new SQLiteParameter("@userid", SecurityContext.Account?.UserId),
                    new SQLiteParameter("@categoryUid", categoryUid),
                    new SQLiteParameter("@productUid", productUid));
            }

            var models = dt.ToObjects<ProductLimitStockSetting>();
            if (models != null && models.Count() > 0)
            {
                // 总:禁止沽空销售,返回不允许通行
                if (models.Any(T => T.includeType == 1))
                {
                    return false;
                }
                else
                {
                    // The scope is read from the first row only, on the assumption that every row
                    // has the same IsIncludeAll.
                    var response = models.ElementAt(0);
                    // 指定范围
                    if (response.IsIncludeAll != 1)
                    {
                        // For a scoped setting, the sale is allowed only if some row has
                        // includeType 0. Otherwise, for example when no item row matched, it is
                        // blocked.
                        if (models.Any(T => T.includeType == 0))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else  // 全部
                    {
                        return true;
                    }
                }
            }

            return true;
        }
        
        public Dictionary<long, int> GetProductAIQualityControlReminders(IEnumerable<long> productUids)
        {
            var reminders = new Dictionary<long, int>();

            // Filters rows to the given product uids through WhereIn.
            var statement = SqlStatements.Select("*")
                .From("productAIQualityControlReminder")
                .WhereIn("productUid", productUids);

            try
            {
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.ThreadData))
                {
                    dt = connection.GetDataTable(statement);
                    // Maps each productUid to its needQualityControl flag. A missing flag reads as
                    // 0.
                    reminders = dt.ToDictionary(row => row.GetValue("productUid", 0L), row => row.GetValue("needQualityControl", 0));
                }
            }
            catch (Exception ex)
            {
                // On failure, the empty dictionary created at the start is returned, because the
                // assignment above never completes.
                LoggerFactory.GetLogger().ErrorFormatAsync("获取质检菜品配置表失败:{0}".Localize(), ex);
            }

            return reminders;
        }
        
        public IEnumerable<Product> GetAIProducts(List<string> barcodes)
        {
            // A null or empty barcode list returns an empty list without touching the database.
            if (barcodes == null || barcodes.Count == 0) return new List<Product>();
            // Gives each barcode its own numbered parameter. For example, ["A","B"] yields
            // @barcode0 and @barcode1, and the SQL ends with "in (@barcode0,@barcode1)".
            var parameters = barcodes.Select((barcode, index) => new SQLiteParameter("@barcode" + index, barcode)).ToArray();
            // Keeps products whose hideFromEShop is NULL or 0. This includes products with no
            // option row, because the LEFT JOIN then leaves the column NULL.
            var sql = @"select * from product p1 
                            LEFT JOIN productOption o ON p1.uId = o.productUId 
                            where (o.hideFromEShop IS NULL OR o.hideFromEShop == 0) 
                            and p1.FullBarcode in (" + string.Join(",", parameters.Select(p => p.ParameterName)) + ") ";

            DataTable dt;
            using (var connection = DBConnectionFactory.Create(Databases.ThreadData))
            {
                dt = connection.GetDataTable(sql, parameters);
            }
            var products = dt.ToObjects(row => Product.CreateProduct(row));
            return products;
        }

        public IEnumerable<Product> GetProductByKeyword(SearchProductOptionsByKeyword options, string keyword)
        {
            var space = new ProductKeywordWorkSpace(options);
            // Parameters come from the keyword first, then the SQL comes from the same workspace
            // built from the options.
            var parameters = space.BuildParameters(keyword);
            var statement = space.BuildSQL();
            using (var connect = DBConnectionFactory.Create(Databases.ThreadData))
            {
                var dt = connect.GetDataTable(statement, parameters);
                return dt.ToObjects(row => Product.CreateProduct(row));
            }
        }

        /// <summary>
        /// 获取商品FullBarcode
        /// </summary>
        /// <param name="productUid">商品uid</param>
        /// <returns>商品FullBarcode</returns>
        public string GetProductFullBarcodeByUid(long productUid)
        {
            var sqlStatement = $"Select fullBarcode from product where uid=@uid";

            try
            {
                using (var connect = DBConnectionFactory.Create(Databases.ThreadData))
                {
                    var result = connect.ExecuteScalar(sqlStatement,
                        new SQLiteParameter("@uid", productUid));
                    // A missing row (null) and a NULL column (DBNull) both fall through to the
                    // empty-string result.
                    if (result != null && result != DBNull.Value)
                    {
                        return Convert.ToString(result);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取商品FullBarcode时出错：" + ex.ToString());
            }
            // Also returned after a logged error, so callers cannot tell a failure from a product
            // without a barcode.
            return string.Empty;
        }

        /// <summary>
        /// 获取产品唯一码规则
        /// </summary>
        /// <param name="barcode">产品码</param>
        /// <returns>处理后的产品码</returns>
        public string GetProductUniqueCodeRule(string barcode)
        {
            // Null or empty input is returned as it is, without a lookup.
            if (string.IsNullOrEmpty(barcode))
            {
                return barcode;
            }
            // Begin and end stay 0 when no rule matches. That fails the range check below, so the
            // barcode is returned unchanged.
            int barcodeBegin = 0, barcodeEnd = 0, barcodeLength = barcode.Length;
            // Rules are keyed by barcode length, so only a rule for exactly this length applies.
            var statement = SqlStatements.Select("barcodeBegin,barcodeEnd")
                            .From("ProductUniqueCodeRule")
                            .Where("barcodeLength=@barcodeLength");
            try
            {
                DataTable dt;
                using (var connection = DBConnectionFactory.Create(Databases.ThreadData))
                {
                    dt = connection.GetDataTable(statement,
                    new SQLiteParameter("@barcodeLength", barcodeLength));
                }
                if (dt?.Rows.Count > 0)
                {
                    var row = dt.Rows[0];
                    barcodeBegin = row.GetValue<int?>("barcodeBegin") ?? 0;
                    barcodeEnd = row.GetValue<int?>("barcodeEnd") ?? 0;
                }
                // Begin and end are 1-based and inclusive, and must lie within the barcode. For
                // example, with length 13, begin 3 and end 8, Substring(2, 6) keeps characters 3
                // to 8.
                if (barcodeEnd > 0 && barcodeEnd <= barcodeLength && barcodeBegin >= 1 && barcodeBegin <= barcodeEnd)
                {
                    barcode = barcode.Substring(barcodeBegin - 1, barcodeEnd - barcodeBegin + 1);
                }
            }
            catch (Exception ex)
            {
                // After a logged error, the barcode as it was at that point is returned, which is
                // normally the original input.
                LoggerFactory.GetLogger().ErrorAsync("获取云端设置唯一码时出错：" + ex.ToString());
            }
            return barcode;
        }
    }
}
