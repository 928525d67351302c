/*
 * Looks up products and derives their stock figures against the master SQLite database, opening a
 * short-lived DBThreadConnection for each query. The lookup methods build SQL either by string
 * concatenation or with the SqlStatements builder and bind values as SQLiteParameter objects. They
 * map each DataTable row through Product.CreateProduct, and on an exception each one logs
 * asynchronously and returns an empty sequence instead of throwing. The stock and estimate setters
 * change the Product objects passed to them in place. Stock for composite products is recomputed
 * from their item rows, and sell-off data is copied from category records fetched through the
 * object container.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Common;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 商品信息数据库操作类
    /// </summary>
    public partial class ProductRepository : IProductRepository, ICacheable
    {
        /// <summary>
        /// 获取指定名称的商品
        /// </summary>
        /// <param name="productNames">商品名称</param>
        /// <returns></returns>
        public IEnumerable<Product> GetProductByName(List<string> productNames)
        {
            // The empty result is returned as-is when the name list is empty, so no query runs; a
            // null list throws here, before the try block.
            IEnumerable<Product> ret = new List<Product>();
            if (productNames.Count == 0) return ret;
            string sql = "SELECT * FROM product ";
            var parameters = new List<DbParameter>();
            int i = 0;
            foreach (string productName in productNames)
            {
                // Parameter names come from the running parameter count, so two names give @name0
                // and @name1 and the SQL ends "WHERE  name like @name0 or name like @name1"; each
                // value is wrapped in % so it matches anywhere in the name.
                string paramName = "@name" + parameters.Count;
                parameters.Add(new SQLiteParameter(paramName, "%" + productName + "%"));
                // The counter i only separates the first name, which opens the WHERE clause, from
                // later names joined with OR.
                if (i == 0)
                {
                    sql += " WHERE  name like " + paramName;
                    i++;
                    continue;
                }

                sql += " or name like " + paramName;
            }

            try
            {
                DataTable table = null;

                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.useMaster))
                {
                    table = conn.GetDataTable(sql, parameters.ToArray());

                }
                // Mapping runs after the connection is disposed and works only on the in-memory
                // DataTable.
                ret = table.ToObjects<Product>((row) => Product.CreateProduct(row), true);
            }
            catch (Exception e)
            {
                // The error is logged without awaiting, and the caller gets the empty list rather
                // than an exception.
                LoggerFactory.GetLogger().ErrorAsync($"AI获取商品时出错：{e.ToString()}");
            }

            return ret;
        }

        /// <summary>
        /// A null product is ignored; otherwise it is wrapped in a one-element list so the batch
        /// overload does the work.
        /// </summary>
        public void SetProductCombProductItemStock(Product product)
        {
            if (product == null)
                return;
            List<Product> productList = new List<Product>(1);
            productList.Add(product);
            SetProductCombProductItemStock(productList);
        }
        /// <summary>
        /// Finds products by serial number in productsn and adds the SN, the enableSN flag and the
        /// serial row's state (as snState) to each row. Product is left-joined and the enable
        /// filter accepts NULL, so a serial row with no matching product still yields a row, while
        /// disabled products are excluded.
        /// </summary>
        public IEnumerable<Product> GetProductByProductSN(string barcode)
        {
            const string sql = @"select p.*,ps.SN,pca1.enableSN,ps.state snState from productsn ps
left join product p on p.uid =ps.productuid and p.uid is not null
LEFT JOIN productCommonAttribute pca1 ON pca1.productUid = p.uId
where ps.SN=@productSN and (p.enable IS NULL OR p.enable == 1) ";

            IEnumerable<Product> ret = null;
            try
            {
                DataTable table;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.useMaster))
                {
                    table = conn.GetDataTable(
                            sql,
                            new List<DbParameter>() {
                                new SQLiteParameter("@productSN", barcode) }.ToArray());
                }

                ret = table.ToObjects<Product>((row) => Product.CreateProduct(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取ProductSn商品时出错：{ex.ToString()}");
                // On failure an empty array is returned, so callers can enumerate the result
                // without a null check.
                ret = new Product[] { };
            }
            return ret;
        }

        /// <summary>
        /// Replaces the stock of composite products with a figure derived from their item products,
        /// in place. Products are grouped by attribute9: "1" sums item stock, "3" divides item
        /// stock by the per-item cost, and "5" divides by the per-item quantity and rounds. Any
        /// other value leaves stock untouched.
        /// </summary>
        public void SetProductCombProductItemStock(IEnumerable<Product> products)
        {
            if (products == null)
                return;
            //混售
            const string combSql = "SELECT b.combProductUid,SUM(a.stock) sumStock FROM combproductitem b left join product a on b.combItemProductUid=a.uid WHERE b.combProductUid In({0}) And a.stock>0 And (a.enable IS NULL OR a.enable == 1) group by b.combProductUid";
            //按份销售商品
            const string manipulateSql = "SELECT b.combProductUid,a.stock/IFNULL(b.combItemCostStock,1) stock FROM combproductitem b left join product a on b.combItemProductUid=a.uid WHERE b.combProductUid In({0}) And (a.enable IS NULL OR a.enable == 1)";
            //组装拆分最小计量单位
            SelectStatement caseSelectStatement =
           SqlStatements.Select("c.caseProductUid,p.stock,IFNULL(c.caseItemProductQuantity,1) caseItemProductQuantity")
               .From("caseProductItemForRetail c").LeftOuterJoin("product p", "c.caseItemProductUid = p.uid")
               .Where("c.caseProductUid In({0}) And (p.enable IS NULL OR p.enable == 1)");

            // Each list collects the uIds of one type. The {0} placeholder in each query is later
            // filled with these ids joined by commas, so ids 10 and 12 give In(10,12); the ids are
            // longs, so only digits and commas enter the SQL.
            List<long> combPids = new List<long>();
            List<long> manipulatePids = new List<long>();
            List<long> casePids = new List<long>();
            foreach (var item in products)
            {
                if (item.attribute9 == "1")
                {
                    combPids.Add(item.uId);
                    // Stock is zeroed before querying. A product whose items return no row, for
                    // example because every item has no positive stock or is disabled, therefore
                    // ends with stock 0 rather than its stored value.
                    item.stock = 0m;
                }
                if (item.attribute9 == "3")
                {
                    manipulatePids.Add(item.uId);
                    item.stock = 0m;
                }
                if (item.attribute9 == "5")
                {
                    casePids.Add(item.uId);
                    item.stock = 0m;
                }
            }
            // Each type runs its own query on a fresh connection. A query failure is logged and
            // rethrown, so later types are not processed and products from earlier types keep
            // their new stock.
            if (combPids?.Count > 0)
            {
                try
                {
                    DataTable table;
                    using (var conn = DBConnectionFactory.Create(Databases.useMaster))
                    {
                        // Returns one row per composite product, where sumStock is the total stock
                        // of its enabled items with positive stock: items at 4, 6 and -2 give 10.
                        table = conn.GetDataTable(string.Format(combSql, string.Join(",", combPids)));
                    }
                    Product product = null;
                    foreach (DataRow item in table.Rows)
                    {
                        // Rows are matched back to the caller's products by uId, and rows with no
                        // matching product are ignored.
                        if (products.TryGetValue(o => o.uId == item.GetValue("combProductUid", 0L), out product))
                        {
                            product.stock = item.GetValue("sumStock", 0m);
                        }
                    }
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync($"获取混售商品的子商品库存出错：{exception.ToString()}");
                    throw exception;
                }
            }
            combPids.Clear();
            //获取按份销售商品的子商品库存
            if (manipulatePids?.Count > 0)
            {
                try
                {
                    DataTable table;
                    using (var conn = DBConnectionFactory.Create(Databases.useMaster))
                    {
                        // This query is not grouped, so a product with several items returns
                        // several rows and each overwrites the previous one, leaving the last
                        // row's value. Each value is the item's stock divided by
                        // combItemCostStock, or by 1 when that is NULL: 10 / 2.5 = 4.
                        table = conn.GetDataTable(string.Format(manipulateSql, string.Join(",", manipulatePids)));
                    }
                    Product product = null;
                    foreach (DataRow item in table.Rows)
                    {
                        if (products.TryGetValue(o => o.uId == item.GetValue("combProductUid", 0L), out product))
                        {
                            product.stock = item.GetValue("stock", 0m);
                        }
                    }

                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync($"获取按份销售商品的子商品库存出错：{exception.ToString()}");
                    throw exception;
                }
            }
            manipulatePids.Clear();
            //获取组装拆分最小单位类型的子商品库存
            if (casePids?.Count > 0)
            {
                try
                {
                    DataTable table;
                    using (var conn = DBConnectionFactory.Create(Databases.useMaster))
                    {
                        // caseItemProductQuantity falls back to 1 in SQL when it is NULL.
                        table = conn.GetDataTable(string.Format(caseSelectStatement.ToString(), string.Join(",", casePids)));
                    }
                    Product product = null;
                    foreach (DataRow item in table.Rows)
                    {
                        if (products.TryGetValue(o => o.uId == item.GetValue("caseProductUid", 0L), out product))
                        {
                            var childStock = item.GetValue("stock", 0m);
                            var unit = item.GetValue("caseItemProductQuantity", 0m);
                            // Expresses child stock in case units, rounded to three decimals with
                            // banker's rounding: stock 10 with quantity 3 gives 3.333, and 2.0005
                            // rounds to 2.000, the even neighbour. As with the per-portion query,
                            // several item rows leave the last one's value. A quantity of 0 throws
                            // DivideByZeroException, which the catch logs and rethrows.
                            product.stock = Math.Round(childStock / unit, 3, MidpointRounding.ToEven);
                        }
                    }

                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync($"获取组装拆分最小单位类型的子商品库存出错：{exception.ToString()}");
                    throw exception;
                }
            }
            casePids.Clear();
        }

        /// <summary>
        /// 设置商品估计开缺时间
        /// </summary>
        /// <param name="product"></param>
        public void SetEstimateStock(Product product)
        {

            // A null product is ignored; otherwise the list overload does the work, including its
            // NewSellOff check.
            if (product == null)
                return;

            SetEstimateStock(new List<Product>() { product });

        }


        /// <summary>
        /// 设置商品估计开缺时间
        /// </summary>
        /// <param name="products"></param>
        public void SetEstimateStock(IEnumerable<Product> products)
        {
            // The whole step is skipped unless the client context's NewSellOff flag is on, and
            // IsSellOff and EstimateStock then keep their current values.
            if (!PosClientContext.NewSellOff)
                return;
            // Count() enumerates the sequence, and an empty input makes no repository call.
            if (products == null || products.Count() == 0)
                return;

            var proCateRepository = ObjectsContainer.GetObject<ICateRepository>();
            // Category records for all products are fetched in one call; a null result becomes an
            // empty list, which leaves every product unchanged.
            var cates = proCateRepository.GetCateByProductUIds(products.Select(T => T.uId).ToArray()) ?? new List<Cate>();

            foreach (var product in products)
            {
                // Only the first record for each product is used, and products without one keep
                // their existing values. IsSellOff becomes true only when SellSate equals 1.
                var tempcate = cates.FirstOrDefault(T => T.ProductUId == product.uId);
                if (!(tempcate is null))
                {
                    product.IsSellOff = tempcate.SellSate == 1;
                    product.EstimateStock = tempcate.EstimateStock;
                }
            }
        }

        /// <summary>
        /// 设置商品保质期库存
        /// </summary>
        /// <param name="products"></param>
        private void SetProductBestBeforeForBatchStock(IEnumerable<Product> products)
        {
            // Needs a non-empty product list and at least one batch record. All batch records are
            // loaded once and then filtered in memory for each product.
            if (products == null || products.Count() == 0)
                return;

            var productBestBeforeForBatchRepository = ObjectsContainer.GetObject<IProductBestBeforeForBatchRepository>();
            var productBestBeforeForBatchs = productBestBeforeForBatchRepository.GetProductBestBeforeForBatchs();

            if (productBestBeforeForBatchs is null || !productBestBeforeForBatchs.Any())
                return;

            foreach (var product in products)
            {
                // The afterDateTime sum is checked first: if batches whose afterDateTime has
                // passed hold positive stock, the state becomes 2 and that sum is BatchStock.
                // Otherwise the beforeDateTime sum is used and sets state 1 if positive. With
                // batches of 3 (after passed) and 5 (only before passed), the result is state 2
                // and BatchStock 3. If neither sum is positive, the state is left unchanged and
                // BatchStock takes the beforeDateTime sum.
                var batchStock = productBestBeforeForBatchs
                    .Where(o => o.productUid == product.uId && o.afterDateTime <= DateTime.Now)
                    .Sum(o => o.currentStock);
                if (batchStock > decimal.Zero)
                {
                    product.BatchStockState = 2;
                }
                else
                {
                    batchStock = productBestBeforeForBatchs
                    .Where(o => o.productUid == product.uId && o.beforeDateTime <= DateTime.Now)
                    .Sum(o => o.currentStock);
                    if (batchStock > decimal.Zero)
                    {
                        product.BatchStockState = 1;
                    }
                }
                product.BatchStock = batchStock;
            }
        }



        /// <summary>
        /// Finds products by a scanned code. With FuzzyMatching set to "1" the query uses the
        /// fullbarcode index and a prefix match (code + "%"); otherwise it needs an exact match on
        /// barcode, fullbarcode or attribute5. Both parameters are bound whichever query runs.
        /// </summary>
        public IEnumerable<Product> GetProductByBarcode(string barcode, bool isHide = false, bool isHideFromOrder = false)
        {
            var sqlExp = SqlStatements.Select("p.*")
                .Where("(p.enable IS NULL OR p.enable == 1)");

            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (userConfigRepository.EqualsValue(UserConfigKeys.FuzzyMatching, "1"))
            {
                sqlExp = sqlExp
                    .From("product p indexed by product_FullBarcode_Index")
                    .Where("p.fullbarcode like @fullBarcodePrefix");
            }
            else
            {
                sqlExp = sqlExp
                    .From("product p")
                    .Where("(p.barcode =@barcode or p.fullbarcode=@barcode or p.attribute5=@barcode)");
            }
            // isHide joins productOption, with missing option rows counted as 0 through ifnull.
            // With isHideFromOrder, products whose hideFromEShop is 1 are removed. Otherwise a
            // product is kept if hideFromOrder is 1 or hideFromEShop is not 1. isHideFromOrder has
            // no effect when isHide is false.
            if (isHide)
            {
                sqlExp = sqlExp.LeftOuterJoin("productOption o", "p.uId = o.productUId");
                if (isHideFromOrder)
                {
                    sqlExp = sqlExp.Where("ifnull(o.hideFromEShop, 0) <> 1");
                }
                else
                {
                    sqlExp = sqlExp.Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");
                }
            }

            // Looks the code up in the external barcode table, and every matching productUid is
            // then loaded in full.
            var extBarCodeSql = SqlStatements.Select("productUid").From("productextbarcodes").Where("extBarcode =@barcode");

            try
            {
                DataTable table;
                DataTable table2 = null;

                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.useMaster))
                {
                    table = conn.GetDataTable(
                            sqlExp,
                            new List<DbParameter>() {
                                new SQLiteParameter("@barcode", barcode),
                                new SQLiteParameter("@fullBarcodePrefix", barcode + "%") }.ToArray());
                    //先查外码表中是否存在匹配的
                    table2 = conn.GetDataTable(
                        extBarCodeSql,
                        new List<DbParameter>() {
                                new SQLiteParameter("@barcode", barcode) }.ToArray());
                    if (table2.Rows.Count > 0)
                    {
                        //外码表中存在则按照外码拼接条件进行查询
                        int i = -1;
                        // Each matched productUid becomes a parameter @uid0, @uid1 and so on in
                        // row order, because i starts at -1 and is incremented before use. The
                        // parameters are passed together as the @uids ArrayDbParameter, and the
                        // scanned code is selected back as an extBarcode column.
                        var parames = table2.ToObjects<DbParameter>((row) => {
                            i++;
                            return new SQLiteParameter($"@uid{i}", row.GetValue("productUid", 0L));
                        }, true);
                        var saleExpression = 
                            SqlStatements.Select("p.*,@barcode extBarcode")
                            .From("product p")
                            .Where("(p.enable IS NULL OR p.enable == 1)")
                            .Where("uid in (@uids)");
                        // table2 is replaced by the full product rows. The enable filter can leave
                        // it empty even when the external table matched, and in that case only the
                        // main query's rows are returned.
                        table2 = conn.GetDataTable(saleExpression, 
                                new SQLiteParameter("@barcode", barcode),
                                new ArrayDbParameter("@uids", parames)
                                );
                    }
                }
                if (table2 != null && table2.Rows.Count > 0)
                {
                    var productUids = new List<long>();
                    // External-code matches come first, and productUids records their ids so
                    // main-query rows for the same product are skipped. If product 7 is found both
                    // ways, only its external-code row, the one carrying extBarcode, is returned.
                    var ret = table2.ToObjects<Product>((row) => 
                    {
                        var product = Product.CreateProduct(row);
                        productUids.Add(product.uId);
                        return product;
                    }, true);
                    //组合外码表中的数据和通过正常条件查询到的数据
                    var ret2 = table.ToObjects<Product>((row) => Product.CreateProduct(row), true);
                    if (ret2 != null)
                    {
                        foreach (var item in ret2)
                        {
                            //如果productUid在外码表中已经查出来了，则不再加入，保证不会出现重复数据
                            if (!productUids.Contains(item.uId))
                                ret.Add(item);
                        }
                    }
                    return ret;
                }
                // With no external match, the main query's result is returned on its own.
                return table.ToObjects<Product>((row) => Product.CreateProduct(row), true);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取Barcode商品时出错：{e.ToString()}");
            }
            return new Product[] { };
        }
        /// <summary>
        /// 获取商品
        /// </summary>
        /// <param name="itemCodeorBarcode">商品编号查询=》att_4，通过字符、条码查询=》barcode</param>
        /// <param name="useSaleProductRange">是否需要销售范围生效</param>
        /// <returns></returns>
        public IEnumerable<Product> GetProductByBarcodeOrItemNo(string itemCodeorBarcode, bool useSaleProductRange)
        {
            // Needs an exact match on barcode, fullbarcode or attribute4, with no fuzzy mode.
            // useSaleProductRange applies the same filter as GetProductByBarcode with isHide set
            // and isHideFromOrder clear.
            var sqlExp = SqlStatements.Select("p.*")
                .From("product p")
                .Where("(p.enable IS NULL OR p.enable == 1)")
                .Where("(p.barcode =@barcode or p.fullbarcode=@barcode or p.attribute4=@barcode)");

            if (useSaleProductRange)
            {
                sqlExp = sqlExp
                    .LeftOuterJoin("productOption o", "p.uId = o.productUId")
                    .Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");
            }



            var extBarCodeSql = SqlStatements.Select("productUid").From("productextbarcodes").Where("extBarcode =@barcode");

            try
            {
                //先查外码表中是否存在匹配的
                DataTable table2 = null;
                DataTable table;

                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.useMaster))
                {
                    table = conn.GetDataTable(sqlExp, new SQLiteParameter("@barcode", itemCodeorBarcode));
                    table2 = conn.GetDataTable(
                        extBarCodeSql,
                        new List<DbParameter>() {
                                new SQLiteParameter("@barcode", itemCodeorBarcode) }.ToArray());
                    if (table2.Rows.Count > 0)
                    {
                        //外码表中存在则按照外码拼接条件进行查询
                        int i = -1;
                        var parames = table2.ToObjects<DbParameter>((row) => {
                            i++;
                            return new SQLiteParameter($"@uid{i}", row.GetValue("productUid", 0L));
                        }, true);
                        var saleExpression =
                            SqlStatements.Select("p.*,@barcode extBarcode")
                            .From("product p")
                            .Where("(p.enable IS NULL OR p.enable == 1)")
                            .Where("uid in (@uids)");
                        table2 = conn.GetDataTable(saleExpression,
                                new SQLiteParameter("@barcode", itemCodeorBarcode),
                                new ArrayDbParameter("@uids", parames)
                                );
                    }
                }

                // Unlike GetProductByBarcode, main-query rows come first and external-code rows
                // are appended without removing duplicates, so a product found both ways appears
                // twice.
                var products = table.ToObjects<Product>((row) => Product.CreateProduct(row), true);

                if (table2 != null && table2.Rows.Count > 0)
                {
                    var ret = table2.ToObjects<Product>((row) => Product.CreateProduct(row), true);

                    products.AddRange(ret);
                }

                return products;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取Barcode商品时出错：{e.ToString()}");
            }
            // Reached only after an exception, which has been logged; the caller gets an empty
            // array.
            return new Product[] { };
        }
    }
}
