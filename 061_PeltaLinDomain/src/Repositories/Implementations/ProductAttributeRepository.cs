/*
 * Reads product option data from the PosCheckout SQLite database and maps it to domain objects:
 * attribute packages, attributes, product-to-attribute mappings, flavour-linked products, a
 * QR-code format and kitchen cipher records. It also writes product-attribute mappings. Each read
 * fills a DataTable inside a using block, from either a per-thread connection or a factory
 * connection, and converts the rows only after that block ends. Failures are logged, and most
 * reads then return an empty list, an empty string or null; IsAttributeRequired rethrows. The
 * cipher lookup first trims the requested attribute uids, then tries a combined match, and only
 * then falls back to a general query.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.SqlBuilder.Update;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The only shared state is the static out-of-stock cache further down; every method creates
    /// and disposes its own connection.
    /// </summary>
    public class ProductAttributeRepository : IProductAttributeRepository
    {
        /// <summary>
        /// 获取产品属性映射列表
        /// </summary>
        /// <param name="productUids"></param>
        /// <returns></returns>
        public IEnumerable<ProductAttributeMapping> GetProductAttributeMappings(params long[] productUids)
        {
            //list数据为空
            List<ProductAttributeMapping> list = new List<ProductAttributeMapping>();
            // The uids are joined with commas straight into the IN list, so {5, 9} becomes "in
            // (5,9)".
            string sql = "SELECT * FROM ProductAttributeMapping where productUid in (" + string.Join(",", productUids) + ")";

            try
            {
                DataTable dataTable;
                // The per-thread connection is requested with an argument of 1000 and disposed
                // before the rows are mapped, so it is not held while objects are built.
                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                // ToObjects is eager: GetProductAttributes(long, long?) assigns its result
                // straight to a List. The mapping therefore runs inside the try, and a bad column
                // value lands in the catch. Missing numeric columns are given 0 as their default.
                return dataTable.ToObjects(o => new ProductAttributeMapping
                {
                    productAttributeUid = o.GetValue("productAttributeUid", 0L),
                    productUid = o.GetValue("productUid", 0L),
                    suggest = o.GetValue("suggest", 0)
                }).ToList();
            }
            catch (Exception ex)
            {
                // The failure is swallowed, so the caller gets the empty list created above and
                // cannot tell an error from a product that has no mappings.
                LoggerFactory.GetLogger().ErrorAsync("获取所有productAttributeMapping时出错：" + ex);
            }
            return list;
        }

        /// <summary>
        /// 获取商品属性
        /// </summary>
        /// <param name="productAttributeUids"></param>
        /// <returns></returns>
        public IEnumerable<ProductAttribute> GetProductAttributes(params long[] productAttributeUids)
        {
            // Null or empty input returns at once, before any IN list is built or any connection
            // is opened.
            if (productAttributeUids == null || productAttributeUids.Length == 0)
            {
                return Enumerable.Empty<ProductAttribute>();
            }

            var data = new List<ProductAttribute>();
            // ToArray only copies the array, so the joined text is the same as joining
            // productAttributeUids directly, e.g. "in (3,4)".
            string sql = "SELECT * FROM productAttribute where uid in (" + string.Join(",", productAttributeUids.ToArray()) + ")";

            try
            {
                DataTable dataTable;
                // This read uses a factory connection rather than the per-thread connection; the
                // using block still disposes it before mapping.
                using (var databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                // ProductAttribute.Create builds each object from its whole row. The result keeps
                // the row order of the query, because this SQL has no ORDER BY.
                return dataTable.ToObjects(row => ProductAttribute.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetProductAttributeAll出错：" + ex);
            }

            return data;
        }

        /// <summary>
        /// 获取商品口味包
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductAttributePackage> GetProductAttributePackages(params long[] packageUids)
        {
            //查询返回结果
            if (packageUids == null || packageUids.Length == 0)
            {
                // Empty input returns an empty sequence without touching the database, as in
                // GetProductAttributes.
                return Enumerable.Empty<ProductAttributePackage>();
            }

            List<ProductAttributePackage> data = new List<ProductAttributePackage>();
            // The package uids are inlined in the same way as the attribute uids above.
            string sql = "SELECT * FROM productAttributePackage where uid in (" + string.Join(",", packageUids) + ")";

            try
            {
                DataTable dataTable;
                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                // sortValue falls back to 9999, so packages without one sort after those that have
                // one: values 2, missing and 5 come out as 2, 5, 9999. maxTastes and minTastes
                // stay nullable, which keeps "not set" distinct from 0. OrderBy is stable, so
                // packages with equal sort values keep their query order.
                return dataTable.ToObjects(o => new ProductAttributePackage
                {
                    Uid = o.GetValue("uid", 0L),
                    PackageName = o.GetValue("packageName", default(string)),
                    PackageDisplayName = o.GetValue("packageDisplayName", default(string)),
                    Remark = o.GetValue("remark", default(string)),
                    PackageType = o.GetValue("packageType", 0),
                    UserId = o.GetValue("userId", 0),
                    EnjoyDiscount = o.GetValue("enjoyDiscount", 0),
                    sortValue = o.GetValue("sortValue", 9999),
                    maxTastes = o.GetNullableValue<int>("maxTastes", null),//最大可选口味份数
                    minTastes = o.GetNullableValue<int>("minTastes", null)//最少可选口味份数
                }).OrderBy(o => o.sortValue).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有ProductAttributePackage时出错：" + ex);
            }

            return data;
        }

        /// <summary>
        /// Returns each package that holds at least one attribute mapped to the product. The joins
        /// go from package to attribute to mapping. GROUP BY p.uid collapses a package reached
        /// through several attributes into one row, so attributes 11 and 12 that are both in
        /// package 3 yield package 3 once.
        /// </summary>
        public IEnumerable<ProductAttributePackage> GetProductAttributePackage(long productUId)
        {
            //list数据为空
            var data = new List<ProductAttributePackage>();
            string sql = @"SELECT p.* FROM productAttributePackage p 
                inner join productAttribute a ON p.[uid] = a.packageUid 
                inner join productAttributeMapping m on a.[uid] = m.productAttributeUid 
                WHERE m.[productUid] = @ProductUId GROUP BY p.uid";

            try
            {
                DataTable dataTable;
                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    // The product uid is bound as @ProductUId instead of being concatenated into
                    // the SQL.
                    dataTable = databaseConnection.GetDataTable(sql, new SQLiteParameter("@ProductUId", productUId));
                }

                // This mapping and ordering are the same as in GetProductAttributePackages; a
                // change to one should be made in all three package readers.
                return dataTable.ToObjects(o => new ProductAttributePackage
                {
                    Uid = o.GetValue("uid", 0L),
                    PackageName = o.GetValue("packageName", default(string)),
                    PackageDisplayName = o.GetValue("packageDisplayName", default(string)),
                    Remark = o.GetValue("remark", default(string)),
                    PackageType = o.GetValue("packageType", 0),
                    UserId = o.GetValue("userId", 0),
                    EnjoyDiscount = o.GetValue("enjoyDiscount", 0),
                    sortValue = o.GetValue("sortValue", 9999),
                    maxTastes = o.GetNullableValue<int>("maxTastes", null),//最大可选口味份数
                    minTastes = o.GetNullableValue<int>("minTastes", null)//最少可选口味份数
                }).OrderBy(o => o.sortValue).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取CustomerTagGroup会员标签分组时出错：" + ex);
            }

            return data;
        }

        /// <summary>
        /// 获取所有商品口味包
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductAttributePackage> GetAllProductAttributePackage()
        {
            //list数据为空
            var data = new List<ProductAttributePackage>();
            // No filter: every package row is loaded and then sorted by sortValue in memory.
            string sql = "SELECT * FROM productAttributePackage";

            try
            {
                DataTable dataTable;
                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                return dataTable.ToObjects(o => new ProductAttributePackage
                {
                    Uid = o.GetValue("uid", 0L),
                    PackageName = o.GetValue("packageName", default(string)),
                    PackageDisplayName = o.GetValue("packageDisplayName", default(string)),
                    Remark = o.GetValue("remark", default(string)),
                    PackageType = o.GetValue("packageType", 0),
                    UserId = o.GetValue("userId", 0),
                    EnjoyDiscount = o.GetValue("enjoyDiscount", 0),
                    sortValue = o.GetValue("sortValue", 9999),
                    maxTastes = o.GetNullableValue<int>("maxTastes", null),//最大可选口味份数
                    minTastes = o.GetNullableValue<int>("minTastes", null)//最少可选口味份数
                }).OrderBy(o => o.sortValue).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有ProductAttributePackage时出错：" + ex);
            }

            return data;
        }

        /// <summary>
        /// 获取所有产品属性映射
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductAttributeMapping> GetProductAttributeMappings()
        {
            //list数据为空
            List<ProductAttributeMapping> list = new List<ProductAttributeMapping>();
            // This is the unfiltered overload; it reads every mapping row and maps the columns the
            // same way as the params overload.
            string sql = "SELECT * FROM ProductAttributeMapping";

            try
            {
                DataTable dataTable;
                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                return dataTable.ToObjects(o => new ProductAttributeMapping
                {
                    productAttributeUid = o.GetValue("productAttributeUid", 0L),
                    productUid = o.GetValue("productUid", 0L),
                    suggest = o.GetValue("suggest", 0)
                }).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有productAttributeMapping时出错：" + ex);
            }
            return list;
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        /// <param name="productUId"></param>
        /// <param name="packageUId"></param>
        /// <returns></returns>
        public IEnumerable<ProductAttribute> GetProductAttributes(long productUId, long? packageUId)
        {
            // Selects the '标签' group attributes mapped to the product. enjoyDiscount comes from
            // the attribute's package and suggest comes from the mapping. The first ORDER BY turns
            // an empty-string sortValue into '9999' before the CAST to int, so blank values sort
            // after the numeric ones. m.suggest breaks ties.
            SelectStatement sql = SqlStatements
                .Select("a.*,p.enjoyDiscount enjoyDiscount,m.suggest ")
                .From("productAttribute a")
                .InnerJoin("productAttributeMapping m", "a.[uid] == m.[productAttributeUid]")
                .InnerJoin("productAttributePackage p", "p.[uid] == a.[packageUid]")
                .Where("m.productuid = @productuid AND a.attributeGroup = '标签'")
                .OrderBy("CAST(case a.sortValue when null then '9999' when '' then '9999' else a.sortValue end as int) ", true)
                .OrderBy("m.suggest");

            // The parameter list starts with the product uid and grows only when the package
            // filter below is added.
            var parameters = new List<SQLiteParameter>
            {
                new SQLiteParameter("@productuid", productUId)
            };

            // The package condition and its parameter are added together, and only for a positive
            // uid; null or 0 returns matching attributes from every package.
            if (packageUId != null && packageUId > 0)
            {
                sql = sql.Where("a.packageUid = @packageUid");
                parameters.Add(new SQLiteParameter("@packageUid", packageUId));
            }

            //list数据为空
            List<ProductAttribute> list = new List<ProductAttribute>();

            try
            {
                DataTable dataTable;
                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(sql, parameters.ToArray());
                }

                // ToObjects is assigned straight to the List declared above. If the query or the
                // mapping throws, that empty list is returned instead.
                list = dataTable.ToObjects(row => ProductAttribute.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取CustomerTagGroup会员标签分组时出错：" + ex);
            }

            return list;
        }

        /// <summary>
        /// 是否存在必选口味
        /// </summary>
        /// <param name="productUIds">商品Id</param>
        /// <returns></returns>
        public bool IsAttributeRequired(IEnumerable<long> productUIds)
        {
            // Selects attribute uids that are mapped to any of the given products and whose
            // package has type 3 or 4 or a positive minTastes. The product uids are inlined into
            // the IN list, so {8, 15} becomes "m.productUid IN (8,15)".
            SelectStatement sql = SqlStatements
               .Select("a.uid")
               .From("productAttribute a")
               .InnerJoin("productAttributeMapping m", "a.[uid] == m.[productAttributeUid]")
               .InnerJoin("productAttributePackage p", "p.[uid] == a.[packageUid]")
               .Where($@"m.productUid IN ({string.Join(",", productUIds.Select(o => o.ToString()).ToArray())})")
               .Where("(p.packageType IN (3, 4) OR p.minTastes > 0)");

            try
            {
                DataTable dataTable;
                // A factory connection is used here; it is disposed before the row count is
                // checked.
                using (var databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                // Any row means at least one required option package (type 3 or 4, or with a minimum
                // flavour count) is linked to one of the products.
                // Unlike the other reads, a failure is rethrown here instead of turned into false.
                return dataTable.Rows?.Count > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在必选口味时出错：" + ex);
                //报错抛出
                throw ex;
            }
        }

        /// <summary>
        /// 获取商品口味
        /// </summary>
        /// <param name="productAttributeUid"></param>
        /// <returns></returns>
        public ProductAttribute GetProductAttributeByUid(long productAttributeUid)
        {
            // This blank object is returned only when the query or the mapping throws.
            ProductAttribute productProductAttribute = new ProductAttribute();
            // The inner join with the package supplies enjoyDiscount, and it drops any attribute
            // whose packageUid matches no package row.
            string sql = $@"SELECT a.*, p.enjoyDiscount FROM productAttribute a INNER JOIN productAttributePackage p ON a.packageUid = p.uid WHERE a.uId = @ProductAttributeUid";

            try
            {
                DataTable dataTable;
                using (var databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    dataTable = databaseConnection.GetDataTable(sql, new SQLiteParameter("@ProductAttributeUid", productAttributeUid));
                }

                // Only the first matching row is mapped; uid is expected to pick out a single
                // attribute.
                return dataTable.FirstOrDefault(row => ProductAttribute.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品口味uid获取口味时出错：" + ex);
            }

            return productProductAttribute;
        }

        /// <summary>
        /// 商品属性
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductAttribute> GetProductAttributeAll()
        {
            //list数据为空
            IEnumerable<ProductAttribute> list = new List<ProductAttribute>();
            // Loads every attribute ordered by sortValue cast to int, with an empty-string
            // sortValue treated as 9999 so that it sorts last.
            string sql = $@"SELECT * FROM productAttribute order by CAST(case sortValue when null then '9999' when '' then '9999' else sortValue end as int) ";

            try
            {
                DataTable dataTable;
                using (var databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                return dataTable.ToObjects(row => ProductAttribute.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetProductAttributeAll出错：" + ex);
            }

            return list;
        }

        /// <summary>
        /// Static, so one cache is shared by every repository instance. The factory selects the
        /// productattributeUid of flavorProduct rows whose linked product has stock &lt;= 0 or
        /// enable other than 1. With the LEFT JOIN, a row with no product gets NULL in both
        /// comparisons and is left out.
        /// </summary>
        private static CacheHelper<IEnumerable<long>> noStockProductAttributesHelper = new CacheHelper<IEnumerable<long>>(() =>
         {
             var sql = $@"SELECT a.* FROM flavorProduct a LEFT JOIN product p on a.productUid = p.uId WHERE p.stock <= 0 or p.enable != 1";

             try
             {
                 DataTable dataTable;
                 using (var databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                 {
                     dataTable = databaseConnection.GetDataTable(sql);
                 }

                 return dataTable.ToObjects(row => row.GetValue("productattributeUid", 0L));
             }
             catch (Exception ex)
             {
                 LoggerFactory.GetLogger().ErrorAsync("GetNoStockProductAttributes出错：" + ex);
             }

             // On failure the factory yields null, so GetNoStockProductAttributes can hand null to
             // its caller.
             return null;
         });

        /// <summary>
        /// 获取关联商品口味为0库存的口味
        /// </summary>
        /// <returns></returns>
        public IEnumerable<long> GetNoStockProductAttributes(bool isUpdate = false)
        {
            // isUpdate is passed straight to the cache helper; this method never runs the query
            // itself.
            return noStockProductAttributesHelper.GetValue(isUpdate);
        }

        /// <summary>
        /// 获取关联标签的商品
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FlavorProduct> GetFlavorProduct(long productattributeUid)
        {
            // This list is returned empty if the query or the mapping throws.
            List<FlavorProduct> list = new List<FlavorProduct>();
            // The LEFT JOIN keeps flavorProduct rows that have no matching product; their stock
            // and name come back NULL, and FlavorProduct.Create receives them that way.
            string sql = $@"SELECT a.*,p.stock,p.name FROM flavorProduct a LEFT JOIN product p on a.productUid = p.uId where a.productattributeUid=@productattributeUid";

            try
            {
                DataTable dataTable;
                // DBConnectionFactory.Create's result is held in a DBThreadConnection variable
                // here, while other methods use var for the same call.
                using (DBThreadConnection databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    dataTable = databaseConnection.GetDataTable(sql, new SQLiteParameter("@productattributeUid", productattributeUid));
                }

                list = dataTable.ToObjects(row => FlavorProduct.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetNoStockProductAttributes出错：" + ex);
            }

            return list;
        }

        /// <summary>
        /// 获取特定属性值
        /// </summary>
        /// <param name="productUId"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public IEnumerable<ProductAttribute> GetProductAttributeValues(long productUId, string group)
        {
            try
            {
                // The product uid and the group name are both bound parameters. ORDER BY a.uid
                // gives the same order on every call.
                string sql = @"SELECT a.* FROM productAttribute a INNER JOIN productAttributeMapping m ON a.[uid] == m.[productAttributeUid] WHERE m.productuid = @productuid AND a.attributeGroup = @aGroup ORDER BY a.uid";

                DataTable dataTable;
                using (var databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(
                        sql,
                        new SQLiteParameter("@productuid", productUId),
                        new SQLiteParameter("@aGroup", group)
                    );
                }

                return dataTable.ToObjects(row => ProductAttribute.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品ID查询商品属性异常：" + ex);
            }

            // An empty array is returned on failure, so callers always get a sequence.
            return new ProductAttribute[0];
        }

        /// <summary>
        /// 获取商品规格值
        /// </summary>
        /// <param name="productUId">商品Uid</param>
        /// <param name="group">规格名称</param>
        /// <param name="name">规格值</param>
        /// <returns></returns>
        public ProductAttribute GetProductAttributeValue(long productUId, string group, string name)
        {
            try
            {
                // The attribute name is added to the product and group filter. If several rows
                // match, the one with the lowest uid wins because of ORDER BY a.uid.
                string sql = @"SELECT a.* FROM productAttribute a INNER JOIN productAttributeMapping m ON a.[uid] == m.[productAttributeUid] WHERE m.productuid = @productuid AND a.attributeGroup = @aGroup AND a.attributeName = @aName ORDER BY a.uid";

                DataTable dataTable;
                using (var databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(
                        sql,
                        new SQLiteParameter("@productuid", productUId),
                        new SQLiteParameter("@aGroup", group),
                        new SQLiteParameter("@aName", name)
                    );
                }

                return dataTable.FirstOrDefault(row => ProductAttribute.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品ID查询商品属性异常：" + ex);
            }

            // Null is returned when the read throws.
            return null;
        }

        /// <summary>
        /// 获取所有关联标签的商品
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FlavorProduct> GetAllFlavorProduct()
        {
            List<FlavorProduct> list = new List<FlavorProduct>();
            // This is the same query as GetFlavorProduct without the attribute filter; products
            // that are missing again give NULL stock and name.
            string sql = $@"SELECT a.*,p.stock,p.name FROM flavorProduct a LEFT JOIN product p on a.productUid = p.uId";

            try
            {
                DataTable dataTable;
                using (DBThreadConnection databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                list = dataTable.ToObjects(row => FlavorProduct.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAllFlavorProduct出错：" + ex);
            }

            return list;
        }

        /// <summary>
        /// 获取二维码解析格式
        /// </summary>
        /// <returns></returns>
        public string GetQrCodeFormat()
        {
            // The empty string is the result only when reading the config table throws.
            string data = string.Empty;
            string sql = "SELECT * FROM userProductAttributeConfig";

            try
            {
                DataTable dataTable;
                using (var databaseConnection = DBConnectionFactory.Create(Databases.PosCheckout))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }

                // Only the first config row's qrCodeFormat is used; any other rows are ignored.
                return dataTable.FirstOrDefault(row => row.GetValue<string>("qrCodeFormat"));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("userProductAttributeConfig出错：" + ex);
            }

            return data;
        }

        /// <summary>
        /// 获取商品的菜品制作暗码
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ProductProduceCipher> GetProductProduceCipher(long productUid, IEnumerable<long> productAttributeUids)
        {
            // This stays null if anything below throws, so callers must handle a null result as
            // well as an empty one.
            IEnumerable<ProductProduceCipher> list = null;

            // The steps run in order. The limit rule first removes excluded attribute uids, and
            // the trimmed set then drives the special lookup. The general query further down still
            // uses the caller's full productAttributeUids.
            try
            {
                //设置制作暗码搭配规则
                IEnumerable<long> uids = SetProductProduceCipherLimitRule(productAttributeUids);

                //先查询规则2是否有
                ProductProduceCipher specialCipher = GetProductProduceCipherForSpecial(productUid, uids);
                // A special match is wrapped as a single-item list, which makes the check below
                // skip the general query entirely.
                if (specialCipher != null)
                {
                    // 如果有查询到规则2就直接返回 忽略其他规则
                    list = new List<ProductProduceCipher>() { specialCipher };
                }

                //list数据为空
                if (list == null || !list.Any())
                {
                    //根据uid查询相应的暗码数据
                    SelectStatement sql = SqlStatements
                        .Select(@"b.cipher,b.sortNo,a.*")
                        .From("productProduceCipher a")
                        .LeftOuterJoin("productProduceCipherGroup b", "a.cipherGroupUid =b.groupUid")
                        .LeftOuterJoin("productAttribute pa", "pa.uid=a.productAttributeUid")
                        .LeftOuterJoin("productAttributePackage pp", "pp.uid=pa.packageUid")
                        .Where($"(a.productUid = @productUid AND a.type=1) OR (a.productAttributeUid IN ({(productAttributeUids == null ? "" : string.Join(",", productAttributeUids.ToArray()))}) AND a.type=2)")
                        .OrderBy("a.type", true)
                        .OrderBy("CAST(case pp.sortValue when null then '9999' when '' then '9999' else pp.sortValue end as int)", true)
                        .OrderBy("pp.uid", true)
                        .OrderBy("CAST(case pa.sortValue when null then '9999' when '' then '9999' else pa.sortValue end as int)", true)
                        .OrderBy("pa.uid", true)
                        .OrderBy("b.sortNo", true);

                    // The general query returns type 1 rows for the product plus type 2 rows for
                    // the requested attributes. They are ordered by type, package sortValue (blank
                    // counts as 9999), package uid, attribute sortValue, attribute uid and cipher
                    // sortNo.
                    DataTable dataTable;
                    using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                    {
                        // Only @productUid is bound; the attribute uids were inlined into the IN
                        // list when the statement was built.
                        dataTable = databaseConnection.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                    }

                    // This replaces the null list, so a successful query with no rows returns an
                    // empty sequence.
                    list = dataTable.ToObjects(row => ProductProduceCipher.Create(row));
                }
            }
            catch (Exception ex)
            {
                // The message text is passed through Localize before formatting; the exception
                // fills the {0} placeholder.
                LoggerFactory.GetLogger().ErrorFormatAsync("获取菜品制作暗码出错：{0}".Localize(), ex);
            }

            return list;
        }

        //特殊添加的方法 规则2
        private ProductProduceCipher GetProductProduceCipherForSpecial(long productUid, IEnumerable<long> uids)
        {
            // Null or empty uids mean no special match. This includes the case where the limit
            // rule removed every requested attribute and the case where it failed.
            if (uids == null || !uids.Any())
            {
                return null;
            }
            //根据uid查询相应的暗码数据
            SelectStatement sql = SqlStatements
                .Select(" b.cipher,b.sortNo,a.*")
                .From("productProduceCipher a")
                .LeftOuterJoin("productproduceciphergroup b", "a.cipherGroupUid=b.groupUid")
                .Where($"a.productUid=@productUid")
                .Where($"a.type=3").OrderBy("b.sortNo", true);
            // The query has already selected the product's type 3 rows only, ordered by cipher
            // group sortNo.
            try
            {
                DataTable dataTable;

                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                }

                // The loop below merges rows that share a Uid into the first such record and joins
                // their ciphers with "、" in row order. For example, two rows with Uid 7 and
                // ciphers "A" and "B" become one record with "A、B".
                var allCiphers = dataTable.ToObjects(row => ProductProduceCipher.Create(row)).ToList();

                //根据请求的附加属性的uids进行分组
                // 并且分组合并
                var newAllCiphers = new List<ProductProduceCipher>();
                //判断集合是否为空 且是否有数据
                if (allCiphers != null && allCiphers.Any())
                {
                    //遍历查询所有数据
                    foreach (var cipher in allCiphers)
                    {
                        //判断筛选的菜品暗码集合是否包含该暗码 有则拼接 无则添加
                        var findCipher = newAllCiphers.FirstOrDefault(o => o.Uid == cipher.Uid);
                        //判断是否筛选出来的结果是null
                        if (findCipher != null)
                        {
                            //如果非null证明暗码在筛选出来的集合里面 则把暗码拼接起来
                            //最后返回uid相同字段拼接好的记录
                            findCipher.Cipher = findCipher.Cipher + "、" + cipher.Cipher;
                        }
                        else
                        {
                            //是null证明该菜品暗码不在集合里面 直接添加
                            newAllCiphers.Add(cipher);
                        }

                    }
                }

                // The merged records are grouped by cipher group, so each group is one candidate
                // combination of attributes.
                var groups = newAllCiphers?.GroupBy(o => o.CipherGroupUid);
                // Only groups whose record count equals the number of requested uids are kept;
                // with uids {11, 12}, a group of three records is dropped.
                var results = groups?.Where(o => o.Count() == uids?.Count());

                // A group matches when the number of its records whose ProductAttributeUid is in
                // uids equals the uid count. With uids {11, 12}, a group for 11 and 12 matches,
                // while a group for 11 and 13 scores 1 and fails. The first record of the first
                // matching group is returned.
                return results?.FirstOrDefault(o => o.Count(p => uids?.Contains(p.ProductAttributeUid) == true) == uids?.Count())?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("获取菜品制作特殊的暗码出错：{0}".Localize(), ex);
                // Returning null on failure makes GetProductProduceCipher fall back to its general
                // query.
                return null;
            }
        }

        //设置菜品暗码搭配规则
        private IEnumerable<long> SetProductProduceCipherLimitRule(IEnumerable<long> productAttributeUids)
        {
            // Finds every attribute whose package has a limit rule with cipherType 3; these
            // attributes are then removed from the requested uids. For example, requested {11, 12,
            // 13}, with 12 in a ruled package, leaves {11, 13}.
            SelectStatement sql = SqlStatements
                .Select("p.uid")
                .From("productAttribute p")
                .InnerJoin("productProduceCipherLimitRule pr", "p.packageUid==pr.productAttributePackageUid")
                .Where("pr.cipherType==3");
            try
            {
                DataTable dataTable;
                using (DBThreadConnection databaseConnection = DBThreadConnection.GetThreadConnection(Databases.PosCheckout, 1000))
                {
                    dataTable = databaseConnection.GetDataTable(sql);
                }
                // The excluded uids are materialised into a list, so the deferred Where below
                // checks against loaded data rather than running the query again.
                var Uids = dataTable.ToObjects(row => row.GetValue<long>("uid")).ToList();
                // Where is deferred, so the filter runs each time the caller enumerates the
                // result; a null input stays null.
                productAttributeUids = productAttributeUids?.Where(o => Uids?.Contains(o) != true);
                return productAttributeUids;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("获取菜品暗码排除规则出错：{0}".Localize(), ex);
            }
            // Null is reached only after an exception; the special lookup treats it as "no uids"
            // and returns nothing.
            return null;
        }

        /// <summary>
        /// 添加商品属性映射关系
        /// </summary>
        /// <param name="productUid"></param>
        /// <param name="productAttributes"></param>
        /// <returns></returns>
        public bool AddProductAttributeMappings(long productUid, IEnumerable<ProductAttribute> productAttributes)
        {
            var result = false;
            // One insert-or-update statement is built once and reused for every attribute. Its
            // conflict target is the pair (productAttributeUid, productUid).
            var exeSql = SqlBuilderExtensions.ToSql(
                SqlStatements.InsertOrUpdate("productAttributeMapping")
                .Columns("productAttributeUid, productUid, userId,suggest")
                .Values("@productAttributeUid, @productUid, @userId,@suggest")
                .Conflict("productAttributeUid", "productUid"));
            try
            {
                // Every command runs through this one unit of work, and the method returns what
                // SaveChanges reports.
                ISqliteUnitOfWork dataUOW = DBConnectionFactory.CreateUintOfWork(Databases.PosCheckout);
                foreach (var item in productAttributes)
                {
                    // Each row gets the attribute's uid and suggest value, the given product uid
                    // and the current account's UserId.
                    dataUOW.ExecuteCommand(exeSql,
                     new SQLiteParameter("@productAttributeUid", item.uid),
                    new SQLiteParameter("@productUid", productUid),
                    new SQLiteParameter("@userId", SecurityContext.Account.UserId),
                    new SQLiteParameter("@suggest", item.suggest));
                }
                return dataUOW.SaveChanges();
            }
            catch (SQLiteException ex)
            {
                // A SQLiteException with error code 19 is not logged, and the method returns
                // false. Any other SQLite error is logged and also ends with false.
                if (ex.ErrorCode != 19/*重复键错误*/)
                {
                    LoggerFactory.GetLogger().ErrorAsync("新增预设时段价格失败：" + ex.ToString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions that are not SQLite errors are logged and then rethrown to the caller
                // instead of being turned into false.
                LoggerFactory.GetLogger().ErrorAsync("新增预设时段价格失败：" + ex.ToString());
                throw ex;
            }
            // Control reaches this line only after a SQLiteException, so the result is always
            // false here.
            return result;
        }
    }
}
