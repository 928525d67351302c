/*
 * Reads and writes the local SQLite product data for a point-of-sale client: it loads promotion
 * products for barcode scales, replaces the table of time-window preset prices, looks products up
 * by id, by barcode list or by promotion combo group, and updates or inserts products in batches.
 * Each method opens its own connection or unit of work on the AppData database and disposes it
 * before mapping rows, so no connection is held between calls. Scale export runs in two steps:
 * GetTransPPromotionForScale selects the rows, and GetTransferProductDto turns them into transfer
 * objects and can override their prices with active promotion discounts. Barcode lists are written
 * into the SQL as quoted literals through JoinSqlLiterals, while single values go in as SQLite
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using System.Data.Common;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class ProductRepository : IProductRepository, ICacheable
    {
        /// <summary>
        /// 获取传秤促销商品
        /// </summary>
        /// <param name="promotionUids"></param>
        /// <returns></returns>
        public List<TransferProductDto> GetTransPPromotionForScale(long[] promotionUids, bool isTSDiscountPrice = false)
        {
            // A null or empty rule list returns an empty list without touching the database, so an
            // empty IN () clause is never built.
            if (promotionUids == null || promotionUids.Count() == 0)
                return new List<TransferProductDto>();

            // With identification codes turned on, both 5- and 7-character barcodes qualify;
            // otherwise only 7-character ones do. A product is also selected only when
            // productCommonAttribute gives it a non-empty PLU code.
            var lengthString = this.freshIdentificationCodeService.IsOpenIdentificationCode() ? "(length(p.barcode) = 7 or length(p.barcode) = 5)" : "length(p.barcode) = 7";
            // The preset-price join matches only a row whose window contains the current local
            // time, and that row supplies timePrice. Rule ids are long values joined with commas
            // into the IN list, so {3, 8} becomes "m.promotionRuleUId In (3,8)".
            var sql = string.Format(@"Select p.uId,p.name,p.barcode,p.sellPrice,b.pluCode,c.price timePrice,img.path,ca.uId categoryUid,ca.name categoryName from product p
left join ProductPresetPrice c on c.productUid=p.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime 
left join productimage img on p.uId=img.productUId and isCover = 1 
left join  productCommonAttribute b on b.productUid = p.uid
LEFT JOIN productOption o ON p.uId = o.productUId
LEFT JOIN promotionProductDiscount m ON m.productUId=p.uid
LEFT JOIN category ca ON p.categoryUId = ca.uId
Where (p.enable IS NULL OR p.enable == 1) and b.pluCode is not null and b.pluCode!='' And {0} And {1}", lengthString, string.Format("m.promotionRuleUId In ({0})", promotionUids.JoinToString(",")));
            try
            {
                DataTable dt = null;
                // The connection is disposed before mapping because the DataTable already holds
                // every row.
                using (var db = DBConnectionFactory.Create(Objects.Databases.AppData))
                {
                    dt = db.GetDataTable(sql);
                }
                // Exceptions thrown while mapping or applying discounts are also caught by the
                // handler below.
                return GetTransferProductDto(dt, isTSDiscountPrice);
            }
            catch (Exception ex)
            {
                // Any failure is logged and returns null, unlike the empty list returned for empty
                // input, so callers must check for both.
                LoggerFactory.GetLogger().ErrorAsync("获取传秤促销商品时出错：" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 数据转传秤对象
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="isTSDiscountPrice"></param>
        /// <returns></returns>
        private List<TransferProductDto> GetTransferProductDto(DataTable dt, bool isTSDiscountPrice = false)
        {
            if (dt == null)
                return new List<TransferProductDto>();

            // The code is read once and passed to GetBarcode for every row instead of being looked
            // up per row.
            var identificationCode = this.freshIdentificationCodeService.GetIdentificationCode();
            // Because ignoreExceptions is set, rows that fail to map are skipped. SellPrice comes
            // from GetCurrentPriceForBarcodeScaleDevice applied to the raw row.
            var result = dt.ToObjects(row =>
                      new TransferProductDto
                      {
                          Uid = row.GetValue<long>("uid"),
                          Name = row.GetValue<string>("name"),
                          CategoryUid = row.GetValue<long>("categoryUid"),
                          CategoryName = row.GetValue<string>("categoryName"),
                          Barcode = GetBarcode(row.GetValue<string>("barcode"), identificationCode),
                          SellPrice = GetCurrentPriceForBarcodeScaleDevice(row),
                          PluCode = row.GetValue<string>("pluCode"),
                          Path = row.GetValue<string>("path")
                      }, ignoreExceptions: true);
            // The discount override runs only when the caller asks for it and at least one product
            // was mapped, so the IN list below is never empty.
            if (isTSDiscountPrice && result != null && result.Count > 0)
            {
                var productUids = new List<long>();
                result.ForEach(o => productUids.Add(o.Uid));

                // Selects discount rows of enabled PromotionProductDiscount rules whose start and
                // end bracket the current local time, limited to the mapped product ids. The ids
                // are longs, so they are written straight into the IN list.
                var sql = $"select p.productUid,p.discountPrice,p.discount from promotionProductDiscount p inner join promotionRule r on r.uid = p.promotionRuleUId where r.enable = 1 \nAnd type='PromotionProductDiscount' and r.startDatetime < datetime(CURRENT_TIMESTAMP, 'localtime') and datetime(CURRENT_TIMESTAMP,'localtime')< r.endDatetime and p.productUid In({string.Join(",", productUids.ToArray())})";
                using (var db = DBConnectionFactory.Create(Objects.Databases.AppData))
                {
                    dt = db.GetDataTable(sql);
                }
                if (dt?.Rows.Count > 0)
                {
                    // A fixed discountPrice wins over a percentage. A row fills dicPrice when
                    // discountPrice is set, fills dicDiscount only when discountPrice is null and
                    // discount is set, and is ignored when both are null. When several rows share
                    // a product, the indexer lets later rows overwrite earlier ones.
                    var dicPrice = new Dictionary<long, decimal>();
                    var dicDiscount = new Dictionary<long, double>();
                    foreach (DataRow row in dt.Rows)
                    {
                        var p = row.GetValue<decimal?>("discountPrice");
                        var d = row.GetValue<double?>("discount");
                        if (p != null)
                        {
                            dicPrice[row.GetValue<long>("productUid")] = p ?? 0;
                        }
                        else if (d != null)
                            dicDiscount[row.GetValue<long>("productUid")] = d ?? 0;
                    }
                    // Products found in neither dictionary keep the SellPrice they were mapped
                    // with.
                    result.ForEach(o =>
                    {
                        // For example, a discountPrice of 9.90 sets the price to 9.90 whatever the
                        // discount says. Without one, a SellPrice of 12.50 with discount 85 gives
                        // 12.5 × 85 / 100 = 10.625, which rounds away from zero to 10.63. The
                        // percentage is worked out in double and then converted back to decimal.
                        if (dicPrice.ContainsKey(o.Uid))
                            o.SellPrice = dicPrice[o.Uid];
                        else if (dicDiscount.ContainsKey(o.Uid))
                            o.SellPrice = Convert.ToDecimal(Math.Round((double)o.SellPrice * dicDiscount[o.Uid] / 100, 2, MidpointRounding.AwayFromZero));
                    });
                }
            }
            // The objects were changed in place, so the returned list holds the overridden prices.
            return result;
        }

        /// <summary>
        /// 新增预设价格组
        /// </summary>
        /// <param name="timePrices"></param>
        /// <returns></returns>
        public bool AddProductPresetPriceList(IEnumerable<PeltaLin.Domain.Objects.ProductPresetPriceRequestModel> timePrices)
        {
            // Stays false when a constraint violation is swallowed below, or when SaveChanges
            // reports false.
            bool result = false;
            using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork(Objects.Databases.AppData))
            {
                try
                {
                    var sql = "INSERT INTO ProductPresetPrice (uId,productUid,price,beginDateTime,endDateTime,enable) VALUES (@uId,@productUid,@price,@beginDateTime,@endDateTime,@enable);";
                    // The whole table is cleared first, so the call replaces every preset price
                    // with the given set. An empty sequence leaves the table empty once the
                    // changes are saved.
                    work.ExecuteCommand("delete from ProductPresetPrice");
                    foreach (var item in timePrices)
                    {
                        // Every column value goes in through an SQLite parameter, never by joining
                        // strings.
                        work.ExecuteCommand(sql, new SQLiteParameter[]
                        {
                            new SQLiteParameter("@uId",item.uid),
                            new SQLiteParameter("@productUid",item.productUid),
                            new SQLiteParameter("@price",item.price),
                            new SQLiteParameter("@beginDateTime",item.beginDateTime),
                            new SQLiteParameter("@endDateTime",item.endDateTime),
                            new SQLiteParameter("@enable",item.enable)
                        });
                    }
                    // The delete and the inserts run through the same unit of work, and the method
                    // returns what SaveChanges reports.
                    result = work.SaveChanges();
                }
                catch (SQLiteException ex)
                {
                    // Constraint violations are neither logged nor rethrown, so the caller only
                    // sees false. Other SQLite errors are logged and also return false.
                    if (ex.ErrorCode != (int)SQLiteErrorCode.Constraint) //Constraint
                    {
                        Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增预设时段价格失败：" + ex.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Non-SQLite failures are logged and rethrown; this includes a null timePrices
                    // reaching the foreach.
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增预设时段价格失败：" + ex.ToString());
                    throw ex;
                }
            }
            return result;
        }

        /// <summary>
        /// 根据商品ID查询价格
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        public decimal? GetProductPresetPrice(long productUid)
        {
            // Null means no enabled preset price covers the current local time, or the lookup
            // failed.
            decimal? result = null;
            // Only an enabled row whose begin/end window contains the current local time matches.
            // SQLite compares these datetime values as text, so stored values must use the same
            // format that datetime() produces.
            string sql = @"SELECT price FROM ProductPresetPrice c where productUid=@productUid and  c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime;";
            try
            {
                DataTable table = null;
                using (var db = DBConnectionFactory.Create(Objects.Databases.AppData))
                {
                    table = db.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                }
                // Takes the price from the first matching row. When windows overlap, the query has
                // no ORDER BY, so which row comes first is not fixed. If the price can't be read,
                // the result is null instead of an exception.
                result = table.FirstOrDefault(row => row.GetValue<decimal?>("price"), ignoreExceptions: true);
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("查询商品实价时出错：" + ex.ToString());
                return null;
            }
            return result;
        }
        public Product GetProductByUId(long uId)
        {
            // Reads every product column plus the active preset price as timePrice. When no cover
            // image exists, imgpath is set to 'defaultImage'.
            string sql = @"SELECT a.*,c.price timePrice,ifnull(img.path,'defaultImage') imgpath  FROM product a  
                left join productimage img on a.uId=img.productUId and isCover = 1
                left join ProductPresetPrice  c on c.productUid=a.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime
                WHERE a.UId = @UId";
            DataTable table = null;
            try
            {
                // Uses a per-thread connection from DBThreadConnection instead of a new factory
                // connection; the 1000 argument is passed through as given.
                using (var db = DBThreadConnection.GetThreadConnection(Objects.Databases.AppData, 1000))
                {
                    table = db.GetDataTable(sql, new SQLiteParameter("@UId", uId));
                }
                // product is null when no row matches or mapping fails, and it is still handed to
                // the enrichment helpers that follow.
                var product = table.FirstOrDefault(row => Product.CreateProduct(row), ignoreExceptions: true);
                // Display name, combo item stock and estimated stock are all set on the same
                // object before it is returned. SetRShopDisplayName is called both before and
                // after the stock steps.
                SetRShopDisplayName(new[] { product }, new[] { uId });
                SetProductCombProductItemStock(product);
                SetEstimateStock(product);
                SetRShopDisplayName(new[] { product }, new[] { uId });
                return product;
            }
            catch (SQLiteException ex)
            {
                // Database errors return null, while any other exception is logged and rethrown,
                // so callers must handle both outcomes.
                LoggerFactory.GetLogger().ErrorAsync("根据Id查询商品信息时出错：" + ex.ToString());
                return null;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据Id查询商品信息时出错(Ex)：" + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 修改本地商品
        /// </summary>
        /// <param name="products"></param>
        /// <returns></returns>
        public bool ModifyProduct(List<Product> products)
        {
            // Becomes true only after every update and SaveChanges finish without throwing, so the
            // method either returns true or throws; it never returns false.
            var isSucceed = false;
            // SQL and parameters are collected per product id before any connection opens, so bad
            // input fails before anything is written.
            var productUidKeyedSql = new Dictionary<long, string>();
            var productUidKeyedParameters = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                // attribute5 to attribute10 are not in this UPDATE, so those columns keep their
                // stored values.
                var sqlTemplate = "UPDATE product SET userId = @userId, name = @name, barcode = @barcode, series = @series, buyPrice = @buyPrice, sellPrice = @sellPrice, stock = @stock, maxStock = @maxStock, minStock = @minStock, pinyin = @pinyin, sellPrice2 = @sellPrice2, customerPrice = @customerPrice, productionDate = @productionDate, shelfLife = @shelfLife, attribute1 = @attribute1, attribute2 = @attribute2, attribute3 = @attribute3, attribute4 = @attribute4, isPoint = @isPoint, isCustomerDiscount = @isCustomerDiscount, enable = @enable, description = @description, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime, isGift = @isGift, categoryUId = @categoryUId, supplierUId = @supplierUId, isCaseProduct = @isCaseProduct WHERE uId = @uId ";

                foreach (var product in products)
                {
                    // Series defaults to the product's own series and is replaced only when the
                    // barcode carries a suffix.
                    var series = product.series;
                    var barcode = product.barcode;
                    if (!string.IsNullOrEmpty(barcode))
                    {
                        // A hyphen after the first character splits the barcode: "6901234-02" is
                        // stored as barcode "6901234" with series "02". A barcode with no hyphen,
                        // or with one only at index 0 as in "-02", is kept whole.
                        var indexofSplitChar = barcode.LastIndexOf("-");
                        if (indexofSplitChar > 0)
                        {
                            series = barcode.Substring(indexofSplitChar + 1);
                            barcode = barcode.Substring(0, indexofSplitChar);
                        }
                    }
                    DateTime productionDate;
                    // A missing production date is replaced with DateTime.Now. This writes back to
                    // the caller's Product object, not just to the parameter.
                    if (!product.productionDate.HasValue || !DateTime.TryParse(product.productionDate.Value.ToString("yyyy-MM-dd HH:mm:ss.fff"), out productionDate))
                    {
                        product.productionDate = DateTime.Now;
                    }
                    var sqliteParameters = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@uId",product.uId),
                        new SQLiteParameter("@userId",product.userId),
                        new SQLiteParameter("@name",product.name),
                        new SQLiteParameter("@barcode",barcode),
                        new SQLiteParameter("@series",series),
                        new SQLiteParameter("@buyPrice",product.buyPrice),
                        new SQLiteParameter("@sellPrice",product.sellPrice),
                        new SQLiteParameter("@stock",product.stock),
                        new SQLiteParameter("@maxStock",product.maxStock),
                        new SQLiteParameter("@minStock",product.minStock),
                        new SQLiteParameter("@pinyin",product.pinyin),
                        new SQLiteParameter("@sellPrice2",product.sellPrice2),
                        new SQLiteParameter("@customerPrice",product.customerPrice),
                        new SQLiteParameter("@productionDate",product.productionDate),
                        new SQLiteParameter("@shelfLife",product.shelfLife),
                        new SQLiteParameter("@attribute1",product.attribute1),
                        new SQLiteParameter("@attribute2",product.attribute2),
                        new SQLiteParameter("@attribute3",product.attribute3),
                        new SQLiteParameter("@attribute4",product.attribute4),
                        new SQLiteParameter("@isPoint",product.isPoint),
                        new SQLiteParameter("@isCustomerDiscount",product.isCustomerDiscount),
                        new SQLiteParameter("@enable",product.enable),
                        new SQLiteParameter("@description",product.description),
                        new SQLiteParameter("@createdDatetime",product.createdDatetime),
                        new SQLiteParameter("@updatedDatetime",product.updatedDatetime),
                        new SQLiteParameter("@isGift",product.isGift),
                        new SQLiteParameter("@categoryUId",product.categoryUId),
                        new SQLiteParameter("@supplierUId",product.supplierUId),
                        new SQLiteParameter("@isCaseProduct",product.isCaseProduct)
                    };
                    // Dictionary.Add throws on a repeated uId, so a list with two products sharing
                    // an id fails here and is logged and rethrown before any update runs.
                    productUidKeyedSql.Add(product.uId, sqlTemplate);
                    productUidKeyedParameters.Add(product.uId, sqliteParameters);
                }

                // All updates run in one unit of work and are saved together at the end; the value
                // SaveChanges returns is not checked.
                using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork(Objects.Databases.AppData))
                {
                    foreach (var item in productUidKeyedSql)
                    {
                        if (!string.IsNullOrEmpty(item.Value) && productUidKeyedParameters.ContainsKey(item.Key))
                        {
                            work.ExecuteCommand(item.Value, productUidKeyedParameters[item.Key]);
                        }
                    }
                    work.SaveChanges();
                }
                isSucceed = true;
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the false start value is never
                // returned.
                LoggerFactory.GetLogger().ErrorAsync("修改本地库存出错：" + ex.ToString());
                throw ex;
            }
            return isSucceed;
        }

        /// <summary>
        /// 批量新增商品
        /// </summary>
        /// <param name="products"></param>
        /// <returns></returns>
        public bool AddProductList(List<Product> products)
        {
            // Like ModifyProduct, this either returns true or throws.
            var isSucceed = false;
            // Unlike the update, this insert also writes attribute5 through attribute10.
            var sqlTemplate = @"INSERT INTO product (uId, userId, name, barcode, series, buyPrice, sellPrice, stock, maxStock, minStock, pinyin, sellPrice2, customerPrice, productionDate, shelfLife, attribute1, attribute2, attribute3, attribute4, isPoint, isCustomerDiscount, enable, description, createdDatetime, updatedDatetime, isGift, categoryUId, supplierUId, isCaseProduct, attribute5, attribute6, attribute7, attribute8, attribute9, attribute10)VALUES (@uId, @userId, @name, @barcode, @series, @buyPrice, @sellPrice, @stock, @maxStock, @minStock, @pinyin, @sellPrice2, @customerPrice, @productionDate, @shelfLife, @attribute1, @attribute2, @attribute3, @attribute4, @isPoint, @isCustomerDiscount, @enable, @description, @createdDatetime, @updatedDatetime, @isGift, @categoryUId, @supplierUId, @isCaseProduct, @attribute5, @attribute6, @attribute7, @attribute8, @attribute9, @attribute10)";
            var productUidKeyedSql = new Dictionary<long, string>();
            var productUidKeyedParameters = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                foreach (var product in products)
                {
                    // Series starts empty here and ignores product.series. It is set only when the
                    // barcode has a suffix, split the same way as in ModifyProduct.
                    var series = "";
                    var barcode = product.barcode;

                    if (!string.IsNullOrEmpty(product.barcode))
                    {
                        var indexofSplitChar = barcode.LastIndexOf("-");
                        if (indexofSplitChar > 0)
                        {
                            series = barcode.Substring(indexofSplitChar + 1);
                            barcode = barcode.Substring(0, indexofSplitChar);
                        }
                    }
                    var sqliteParameters = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@uId",product.uId),
                        new SQLiteParameter("@userId",product.userId),
                        new SQLiteParameter("@name",product.name),
                        new SQLiteParameter("@barcode",barcode),
                        new SQLiteParameter("@series",series),
                        new SQLiteParameter("@buyPrice",product.buyPrice),
                        new SQLiteParameter("@sellPrice",product.sellPrice),
                        new SQLiteParameter("@stock",product.stock),
                        new SQLiteParameter("@maxStock",product.maxStock),
                        new SQLiteParameter("@minStock",product.minStock),
                        new SQLiteParameter("@pinyin",product.pinyin),
                        new SQLiteParameter("@sellPrice2",product.sellPrice2),
                        new SQLiteParameter("@customerPrice",product.customerPrice),
                        new SQLiteParameter("@productionDate",product.productionDate),
                        new SQLiteParameter("@shelfLife",product.shelfLife),
                        new SQLiteParameter("@attribute1",product.attribute1),
                        new SQLiteParameter("@attribute2",product.attribute2),
                        new SQLiteParameter("@attribute3",product.attribute3),
                        new SQLiteParameter("@attribute4",product.attribute4),
                        new SQLiteParameter("@isPoint",product.isPoint),
                        new SQLiteParameter("@isCustomerDiscount",product.isCustomerDiscount),
                        new SQLiteParameter("@enable",product.enable),
                        new SQLiteParameter("@description",product.description),
                        new SQLiteParameter("@createdDatetime",product.createdDatetime),
                        new SQLiteParameter("@updatedDatetime",product.updatedDatetime),
                        new SQLiteParameter("@isGift",product.isGift),
                        new SQLiteParameter("@categoryUId",product.categoryUId),
                        new SQLiteParameter("@supplierUId",product.supplierUId),
                        new SQLiteParameter("@isCaseProduct",product.isCaseProduct),
                        new SQLiteParameter("@attribute5",product.attribute5),
                        new SQLiteParameter("@attribute6",product.attribute6),
                        new SQLiteParameter("@attribute7",product.attribute7),
                        new SQLiteParameter("@attribute8",product.attribute8),
                        new SQLiteParameter("@attribute9",product.attribute9),
                        new SQLiteParameter("@attribute10",product.attribute10)
                    };
                    // When uIds repeat, only the first product is kept and later ones are dropped
                    // without an error, whereas ModifyProduct throws on a repeat.
                    if (!productUidKeyedSql.ContainsKey(product.uId))
                        productUidKeyedSql.Add(product.uId, sqlTemplate);

                    if (!productUidKeyedParameters.ContainsKey(product.uId))
                        productUidKeyedParameters.Add(product.uId, sqliteParameters);
                }

                // Every insert goes through one unit of work. An exception from any insert or from
                // SaveChanges is logged and rethrown below.
                using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork(Objects.Databases.AppData))
                {
                    foreach (var item in productUidKeyedSql)
                    {
                        if (!string.IsNullOrEmpty(item.Value) && productUidKeyedParameters.ContainsKey(item.Key))
                        {
                            work.ExecuteCommand(item.Value, productUidKeyedParameters[item.Key]);
                        }
                    }
                    work.SaveChanges();
                }
                isSucceed = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改商品失败：" + ex.ToString());
                throw ex;
            }
            return isSucceed;
        }

        /// <summary>
        /// Looks up enabled products whose FullBarcode equals one of the given barcodes, joining in
        /// category data, options and the active preset price.
        /// </summary>
        public IEnumerable<Product> GetProducts(params string[] barcodes)
        {
            // The hide filter keeps a product unless hideFromEShop is 1 and hideFromOrder is not
            // 1. A product with no option row counts both flags as 0, so it is kept.
            string sql = @"select *,c.price timePrice from product p1 
                            LEFT JOIN productOption o ON p1.uId = o.productUId 
                            LEFT JOIN category ca ON p1.categoryUId = ca.uId 
                            LEFT JOIN categoryOption co ON p1.categoryUId = co.categoryId  
                            left join ProductPresetPrice  c on c.productUid=p1.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime  
                            where (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1) 
                            and p1.FullBarcode in ('" + JoinSqlLiterals(barcodes) + "') and (p1.enable IS NULL OR p1.enable == 1)";
            DataTable table = null;
            using (var db = DBConnectionFactory.Create(Objects.Databases.AppData))
            {
                table = db.GetDataTable(sql);
            }
            // Rows that fail to map into a Product are skipped instead of raising an error.
            var products = table.ToObjects(row => Product.CreateProduct(row), ignoreExceptions: true);
            return products;
        }

        /// <summary>
        /// Uses the same barcode filter, narrowed further by a keyword matched against FullBarcode,
        /// name or pinyin. This overload applies no hide filter.
        /// </summary>
        public IEnumerable<Product> GetProducts(string keyWord, params string[] barcodes)
        {
            string sql = @"select *,c.price timePrice from product p1 
LEFT JOIN productOption o ON p1.uId = o.productUId 
LEFT JOIN category ca ON p1.categoryUId = ca.uId 
LEFT JOIN categoryOption co ON p1.categoryUId = co.categoryId  
LEFT JOIN ProductPresetPrice  c on c.productUid=p1.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime  
where p1.FullBarcode in ('" + JoinSqlLiterals(barcodes) + "') and (p1.enable IS NULL OR p1.enable == 1) and (p1.FullBarcode like @keyword or p1.name like @keyword or p1.pinyin like @keyword)";
            DataTable table = null;
            using (var db = DBConnectionFactory.Create(Objects.Databases.AppData))
            {
                // The keyword is wrapped as %keyword% for a contains match. A null keyword becomes
                // "%%", which matches any non-null value.
                table = db.GetDataTable(sql, new SQLiteParameter("@keyword", "%" + (keyWord ?? "") + "%"));
            }
            var products = table.ToObjects(row => Product.CreateProduct(row), ignoreExceptions: true);
            return products;
        }

        /// <summary>
        /// 拼接SQL字符串字面量，转义单引号
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string JoinSqlLiterals(string[] values)
        {
            // Doubles each single quote and joins the values with "','", and the caller's
            // surrounding quotes finish the list: {"12", "O'K"} becomes 12','O''K, giving
            // ('12','O''K'). A null element becomes an empty string. An empty array gives (''),
            // which matches only an empty FullBarcode, and a null array throws from Select.
            return string.Join("','", values.Select(v => (v ?? "").Replace("'", "''")));
        }

        public List<Product> GetProductListByCombos(long promotionComboGroupUId)
        {
            List<Product> lst = new List<Product>();

            // The inner join keeps only products listed in the combo group, and disabled products
            // are left out. The combo's productQuantity comes back as tradingQuantity, with the
            // package name and option quantity when the combo row points to an option package.
            string sql = "SELECT c.productQuantity as tradingQuantity, c.[promotionOptionPackageUid], p.*, a.[packageName], a.[optionQuantity] FROM product AS p INNER JOIN promotionCombo AS c ON p.uId = c.productUId LEFT JOIN promotionOptionPackage AS a ON c.[promotionOptionPackageUid] = a.uid WHERE promotionComboGroupUId = @promotionComboGroupUId AND (p.enable IS NULL OR p.enable == 1)";
            DataTable table = null;
            using (var db = DBConnectionFactory.Create(Objects.Databases.AppData))
            {
                table = db.GetDataTable(sql, new SQLiteParameter("@promotionComboGroupUId", promotionComboGroupUId));
            }
            // Rows that fail to map are skipped, so the list can be shorter than the number of
            // combo rows.
            lst = table.ToObjects(row => Product.CreateProduct(row), ignoreExceptions: true).ToList();

            return lst;
        }
    }
}
