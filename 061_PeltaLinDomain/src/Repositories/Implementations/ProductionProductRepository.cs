/*
 * Reads production products from the default SQLite database, each a productionproduct row joined
 * to its product and, optionally, to a configured unit, a base unit and component items. The
 * public methods build SQL with the SqlStatements builder, and the private Create*Select helpers
 * supply the shared joins. Paged list and search pass one condition string to both the count query
 * and the page query, so the total and the rows agree, and ReadProductionProductPage runs the
 * pair. Row mappers turn reader rows into summaries, details and items. Most queries treat a
 * product whose enable is NULL or 1 as active, and each public method opens its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductionProductRepository : IProductionProductRepository
    {
        /// <summary>
        /// Column list for list and search rows. The production uid is aliased so it does not clash
        /// with the product uid from p.*. imgpath takes the first cover image path or the literal
        /// 'defaultImage', and productionUnitName is NULL when no active configured unit exists.
        /// </summary>
        private const string ProductionProductSummaryFields = @"pp.uid AS productionUid,
pp.productionType,
p.*,
IFNULL((SELECT img.path FROM productImage img WHERE img.productUid = p.uid AND img.isCover = 1 LIMIT 1), 'defaultImage') AS imgpath,
configuredUnit.name AS productionUnitName";

        /// <summary>
        /// Column list for the single-record view. It adds the owner, the configured unit uid, cost
        /// and modify flags, the exchange quantity of the configured unit and the product's base
        /// unit. The production* aliases are the names CreateProductionProduct reads.
        /// </summary>
        private const string ProductionProductDetailFields = @"pp.uid AS productionUid,
pp.userId AS productionUserId,
pp.productUnitUid AS productionProductUnitUid,
pp.productionType,
pp.costAccountingType,
pp.isModifyItemProduct,
p.*,
IFNULL((SELECT img.path FROM productImage img WHERE img.productUid = p.uid AND img.isCover = 1 LIMIT 1), 'defaultImage') AS imgpath,
configuredUnit.name AS productionUnitName,
configuredExchange.exchangeQuantity AS productionExchangeQuantity,
baseUnit.uid AS productionBaseUnitUid,
baseUnit.name AS productionBaseUnitName";

        /// <summary>
        /// Reports whether any production record exists, ignoring whether its product is enabled.
        /// </summary>
        public bool HasProductionProducts()
        {
            var sql = SqlStatements
                .Select("uid")
                .From("productionproduct")
                .Limit(1);

            // Every exception is swallowed, so false means either no rows or a failed query.
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.Default))
                {
                    return connection.ExecuteScalar(sql.ToSql()) != null;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the distinct categories of active products that have production records, sorted
        /// ascending, for category filters.
        /// </summary>
        public IEnumerable<long> GetProductionProductCategoryUids()
        {
            var categoryUids = new List<long>();
            var sql = SqlStatements
                .Select("DISTINCT p.categoryUid")
                .From("productionproduct pp")
                .InnerJoin(new TableClause("product p"), "p.uid = pp.productUid")
                .Where("(p.enable IS NULL OR p.enable = 1)")
                .OrderBy("p.categoryUid", ascending: true);

            using (var connection = DBConnectionFactory.Create(Databases.Default))
            using (var reader = connection.ExecuteReader(sql.ToSql()))
            {
                while (reader.Read())
                    categoryUids.Add(reader.GetValue("categoryUid", 0L));
            }

            return categoryUids;
        }

        /// <summary>
        /// Returns one page of active production products, newest first, and the total match count
        /// in recordCount.
        /// </summary>
        public IEnumerable<ProductionProductSummary> GetProductionProducts(long? categoryUid, int pageNum, int pageSize, out int recordCount)
        {
            var parameters = new List<SQLiteParameter>();
            var condition = "(p.enable IS NULL OR p.enable = 1)";

            // A null, zero or negative categoryUid means no category filter.
            if (categoryUid.HasValue && categoryUid.Value > 0)
            {
                condition += " AND p.categoryUid = @categoryUid";
                parameters.Add(new SQLiteParameter("@categoryUid", categoryUid.Value));
            }

            // The uid tiebreaker keeps the order stable when creation times are equal, so pages
            // neither overlap nor skip rows. For example, pageNum 3 with pageSize 0 becomes LIMIT
            // 20 OFFSET 40.
            var sql = CreateProductionProductSummarySelect(condition)
                .OrderBy("pp.productionCreateDateTime", ascending: false)
                .OrderBy("pp.uid", ascending: false)
                .Limit(NormalizePageSize(pageSize))
                .Offset(NormalizePageOffset(pageNum, pageSize));
            var countSql = CreateProductionProductCountSelect(condition);

            return ReadProductionProductPage(sql, countSql, parameters, out recordCount);
        }

        public IEnumerable<ProductionProductSummary> SearchProductionProducts(string keyword, int pageNum, int pageSize, out int recordCount)
        {
            // Whitespace-only or null keywords become empty and return no rows with a count of 0,
            // without touching the database.
            keyword = string.IsNullOrWhiteSpace(keyword) ? string.Empty : keyword.Trim();
            if (keyword.Length == 0)
            {
                recordCount = 0;
                return new ProductionProductSummary[0];
            }

            // Barcode, full barcode, pinyin and name match as substrings, while attribute4 and the
            // uid text must equal the keyword exactly.
            var condition = @"(p.enable IS NULL OR p.enable = 1) AND
(p.fullBarcode LIKE @contains OR p.barcode LIKE @contains OR p.pinyin LIKE @contains OR p.name LIKE @contains OR p.attribute4 = @keyword OR CAST(p.uid AS TEXT) = @keyword)";
            // @prefix is referenced only by the ORDER BY ranking below, not by the condition.
            var parameters = new List<SQLiteParameter>
            {
                new SQLiteParameter("@keyword", keyword),
                new SQLiteParameter("@contains", "%" + keyword + "%"),
                new SQLiteParameter("@prefix", keyword + "%")
            };

            // The rank orders matches by kind. For keyword "abc", an exact pinyin "abc" ranks 1, a
            // pinyin "abcd" ranks 6 and a name "xabcx" ranks 10. Within a rank, rows sort newest
            // first.
            var sql = CreateProductionProductSummarySelect(condition)
                .OrderBy(@"CASE
WHEN p.pinyin = @keyword THEN 1
WHEN p.barcode = @keyword OR p.fullBarcode = @keyword THEN 2
WHEN p.attribute4 = @keyword THEN 3
WHEN p.name = @keyword THEN 4
WHEN CAST(p.uid AS TEXT) = @keyword THEN 5
WHEN p.pinyin LIKE @prefix THEN 6
ELSE 10 END", ascending: true)
                .OrderBy("pp.productionCreateDateTime", ascending: false)
                .OrderBy("pp.uid", ascending: false)
                .Limit(NormalizePageSize(pageSize))
                .Offset(NormalizePageOffset(pageNum, pageSize));
            var countSql = CreateProductionProductCountSelect(condition);

            return ReadProductionProductPage(sql, countSql, parameters, out recordCount);
        }

        /// <summary>
        /// Loads one production record with its unit info and its items. It returns null when the
        /// record does not exist or its product is disabled.
        /// </summary>
        public ProductionProduct GetProductionProduct(long productionUid)
        {
            var sql = CreateProductionProductDetailSelect("pp.uid = @productionUid AND (p.enable IS NULL OR p.enable = 1)")
                .Limit(1);
            // The header is read and its connection closed before the item query opens a second
            // connection.
            ProductionProduct productionProduct = null;

            using (var connection = DBConnectionFactory.Create(Databases.Default))
            using (var reader = connection.ExecuteReader(sql.ToSql(), new SQLiteParameter("@productionUid", productionUid)))
            {
                if (reader.Read())
                    productionProduct = CreateProductionProduct(reader);
                if (productionProduct == null)
                    return null;
            }

            using (var connection = DBConnectionFactory.Create(Databases.Default))
            {
                // The product join carries the enable filter inside its ON clause. A deleted or
                // disabled item product therefore still yields a row, with NULL product columns,
                // instead of dropping out.
                var itemSql = SqlStatements
                    .Select(@"pi.itemProductUnitUid,
pi.itemQuantity,
p.*,
IFNULL((SELECT img.path FROM productImage img WHERE img.productUid = p.uid AND img.isCover = 1 LIMIT 1), 'defaultImage') AS imgpath,
configuredUnit.name AS itemUnitName,
configuredExchange.exchangeQuantity AS itemExchangeQuantity,
baseUnit.uid AS itemBaseUnitUid,
baseUnit.name AS itemBaseUnitName")
                    .From("productionproductitem pi")
                    .LeftOuterJoin(new TableClause("product p"), "p.uid = pi.itemProductUid AND (p.enable IS NULL OR p.enable = 1)")
                    .LeftOuterJoin(new TableClause("productUnitExchange configuredExchange"), "configuredExchange.productUid = p.uid AND configuredExchange.productUnitUid = pi.itemProductUnitUid AND IFNULL(configuredExchange.enable, 0) <> -1")
                    .LeftOuterJoin(new TableClause("productUnit configuredUnit"), "configuredUnit.uid = configuredExchange.productUnitUid AND IFNULL(configuredUnit.enable, 0) <> -1")
                    .LeftOuterJoin(new TableClause("productUnitExchange baseExchange"), "baseExchange.productUid = p.uid AND baseExchange.isBase = 1 AND IFNULL(baseExchange.enable, 0) <> -1")
                    .LeftOuterJoin(new TableClause("productUnit baseUnit"), "baseUnit.uid = baseExchange.productUnitUid AND IFNULL(baseUnit.enable, 0) <> -1")
                    .Where("pi.productionUid = @productionUid")
                    .OrderBy("pi.itemProductUid", ascending: true);

                using (var reader = connection.ExecuteReader(itemSql.ToSql(), new SQLiteParameter("@productionUid", productionUid)))
                {
                    while (reader.Read())
                    {
                        // A NULL uid from p.* marks an item whose product is missing or disabled.
                        // The record is flagged and the item is skipped, so Items can hold fewer
                        // entries than productionproductitem has rows.
                        if (reader.IsDBNull(reader.GetOrdinal("uid")))
                        {
                            productionProduct.HasMissingItemProducts = true;
                            continue;
                        }

                        productionProduct.Items.Add(CreateProductionProductItem(reader));
                    }
                }
            }

            return productionProduct;
        }

        /// <summary>
        /// Maps each active product uid to its buy price. Uids that are non-positive, unknown or
        /// disabled are absent from the result, so callers must expect missing keys.
        /// </summary>
        public IDictionary<long, decimal> GetProductBaseBuyPrices(IEnumerable<long> productUids)
        {
            var result = new Dictionary<long, decimal>();
            // Duplicates are removed so each uid is bound once per batch.
            var uids = productUids == null ? new long[0] : productUids.Where(o => o > 0).Distinct().ToArray();
            if (uids.Length == 0)
                return result;

            using (var connection = DBConnectionFactory.Create(Databases.Default))
            {
                // Uids are queried 500 at a time to keep each statement's parameter count bounded.
                // For example, 1200 uids run three queries of 500, 500 and 200, and each batch
                // reuses the names @uid0 upward.
                for (var offset = 0; offset < uids.Length; offset += 500)
                {
                    var batch = uids.Skip(offset).Take(500).ToArray();
                    var parameters = new SQLiteParameter[batch.Length];
                    var names = new string[batch.Length];
                    for (var i = 0; i < batch.Length; i++)
                    {
                        names[i] = "@uid" + i;
                        parameters[i] = new SQLiteParameter(names[i], batch[i]);
                    }

                    var sql = SqlStatements
                        .Select("uid, buyPrice")
                        .From("product")
                        .Where("uid IN (" + string.Join(",", names) + ")")
                        .Where("(enable IS NULL OR enable = 1)");

                    using (var reader = connection.ExecuteReader(sql.ToSql(), parameters))
                    {
                        while (reader.Read())
                            result[reader.GetValue("uid", 0L)] = reader.GetValue("buyPrice", 0m);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Detects production records whose product row no longer exists at all. The join has no
        /// enable filter, so disabled products do not count as missing. Unlike
        /// HasProductionProducts, errors propagate to the caller.
        /// </summary>
        public bool HasMissingProductionProducts()
        {
            var sql = SqlStatements
                .Select("1")
                .From("productionproduct pp")
                .LeftOuterJoin(new TableClause("product p"), "p.uid = pp.productUid")
                .Where("p.uid IS NULL")
                .Limit(1);

            using (var connection = DBConnectionFactory.Create(Databases.Default))
            {
                return connection.ExecuteScalar(sql.ToSql()) != null;
            }
        }

        /// <summary>
        /// The inner join drops production rows whose product is gone, while the unit joins are
        /// outer so rows without a configured unit stay. An enable of -1 marks a deleted unit or
        /// exchange, and a NULL enable counts as 0 through IFNULL.
        /// </summary>
        private static SelectStatement CreateProductionProductSummarySelect(string condition)
        {
            return SqlStatements
                .Select(ProductionProductSummaryFields)
                .From("productionproduct pp")
                .InnerJoin(new TableClause("product p"), "p.uid = pp.productUid")
                .LeftOuterJoin(new TableClause("productUnitExchange configuredExchange"), "configuredExchange.productUid = p.uid AND configuredExchange.productUnitUid = pp.productUnitUid AND IFNULL(configuredExchange.enable, 0) <> -1")
                .LeftOuterJoin(new TableClause("productUnit configuredUnit"), "configuredUnit.uid = configuredExchange.productUnitUid AND IFNULL(configuredUnit.enable, 0) <> -1")
                .Where(condition);
        }

        /// <summary>
        /// Same base as the summary select, plus the base exchange (isBase = 1) and its unit, which
        /// CreateProductionProduct needs for BaseUnitUid and BaseUnitName.
        /// </summary>
        private static SelectStatement CreateProductionProductDetailSelect(string condition)
        {
            return SqlStatements
                .Select(ProductionProductDetailFields)
                .From("productionproduct pp")
                .InnerJoin(new TableClause("product p"), "p.uid = pp.productUid")
                .LeftOuterJoin(new TableClause("productUnitExchange configuredExchange"), "configuredExchange.productUid = p.uid AND configuredExchange.productUnitUid = pp.productUnitUid AND IFNULL(configuredExchange.enable, 0) <> -1")
                .LeftOuterJoin(new TableClause("productUnit configuredUnit"), "configuredUnit.uid = configuredExchange.productUnitUid AND IFNULL(configuredUnit.enable, 0) <> -1")
                .LeftOuterJoin(new TableClause("productUnitExchange baseExchange"), "baseExchange.productUid = p.uid AND baseExchange.isBase = 1 AND IFNULL(baseExchange.enable, 0) <> -1")
                .LeftOuterJoin(new TableClause("productUnit baseUnit"), "baseUnit.uid = baseExchange.productUnitUid AND IFNULL(baseUnit.enable, 0) <> -1")
                .Where(condition);
        }

        /// <summary>
        /// Uses the same inner join and condition as the list selects, without the unit joins, so
        /// it counts the production rows that the page queries filter on.
        /// </summary>
        private static SelectStatement CreateProductionProductCountSelect(string condition)
        {
            return SqlStatements
                .Select("COUNT(*)")
                .From("productionproduct pp")
                .InnerJoin(new TableClause("product p"), "p.uid = pp.productUid")
                .Where(condition);
        }

        /// <summary>
        /// Runs the count query and then the page query on one connection, and fills recordCount
        /// before any rows are read.
        /// </summary>
        private static IEnumerable<ProductionProductSummary> ReadProductionProductPage(SelectStatement sql, SelectStatement countSql, IList<SQLiteParameter> parameters, out int recordCount)
        {
            var productionProducts = new List<ProductionProductSummary>();
            // Each command gets its own copies, so no parameter object is shared between the two
            // statements.
            var countParameters = CloneParameters(parameters);
            var pageParameters = CloneParameters(parameters);

            using (var connection = DBConnectionFactory.Create(Databases.Default))
            {
                var count = connection.ExecuteScalar(countSql.ToSql(), countParameters);
                // A NULL or DBNull scalar yields 0 instead of a conversion error.
                recordCount = count == null || count == DBNull.Value ? 0 : Convert.ToInt32(count);

                using (var reader = connection.ExecuteReader(sql.ToSql(), pageParameters))
                {
                    while (reader.Read())
                        productionProducts.Add(CreateProductionProductSummary(reader));
                }
            }

            return productionProducts;
        }

        /// <summary>
        /// Returns an empty array for null or empty input. Otherwise each element is cloned through
        /// ICloneable, in the same order.
        /// </summary>
        private static SQLiteParameter[] CloneParameters(IList<SQLiteParameter> parameters)
        {
            if (parameters == null || parameters.Count == 0)
                return new SQLiteParameter[0];

            var clones = new SQLiteParameter[parameters.Count];
            for (var i = 0; i < parameters.Count; i++)
            {
                var parameter = parameters[i];
                clones[i] = (SQLiteParameter)((ICloneable)parameter).Clone();
            }

            return clones;
        }

        private static ProductionProductSummary CreateProductionProductSummary(DbDataReader reader)
        {
            return new ProductionProductSummary
            {
                Uid = reader.GetValue("productionUid", 0L),
                ProductionType = reader.GetValue("productionType", 0),
                Product = Product.CreateProductForReader(reader),
                UnitName = reader.GetValue<string>("productionUnitName")
            };
        }

        /// <summary>
        /// Maps a detail row. The configured unit counts only when productionProductUnitUid is
        /// positive. Items starts empty for GetProductionProduct to fill.
        /// </summary>
        private static ProductionProduct CreateProductionProduct(DbDataReader reader)
        {
            var product = Product.CreateProductForReader(reader);
            var unitName = reader.GetValue<string>("productionUnitName");
            var baseUnitName = reader.GetValue<string>("productionBaseUnitName");
            var unitUid = reader.GetValue<long?>("productionProductUnitUid");
            var baseUnitUid = reader.GetValue<long?>("productionBaseUnitUid");
            var exchangeQuantity = reader.GetValue<decimal?>("productionExchangeQuantity");
            // With no configured unit, ExchangeQuantity is 1 and IsValid is true. Say unit 7 is
            // configured but its exchange row or unit is deleted: exchangeQuantity reads NULL and
            // becomes 0, unitName is null, and IsValid is false.
            var hasConfiguredUnit = unitUid.HasValue && unitUid.Value > 0;

            return new ProductionProduct
            {
                Uid = reader.GetValue("productionUid", 0L),
                UserId = reader.GetValue("productionUserId", 0L),
                ProductionType = reader.GetValue("productionType", 0),
                CostAccountingType = reader.GetValue("costAccountingType", 0),
                IsModifyItemProduct = reader.GetValue("isModifyItemProduct", 0),
                Product = product,
                UnitInfo = new ProductionProductUnitInfo
                {
                    UnitUid = hasConfiguredUnit ? unitUid : null,
                    BaseUnitUid = baseUnitUid.GetValueOrDefault() > 0 ? baseUnitUid : null,
                    UnitName = unitName,
                    BaseUnitName = baseUnitName,
                    ExchangeQuantity = hasConfiguredUnit ? exchangeQuantity.GetValueOrDefault() : 1m,
                    IsValid = !hasConfiguredUnit || (exchangeQuantity.GetValueOrDefault() > 0 && !string.IsNullOrWhiteSpace(unitName))
                },
                Items = new List<ProductionProductItem>()
            };
        }

        /// <summary>
        /// Maps an item row with the same unit rules as CreateProductionProduct, but reads the
        /// item* aliases. ItemQuantity stays nullable.
        /// </summary>
        private static ProductionProductItem CreateProductionProductItem(DbDataReader reader)
        {
            var product = Product.CreateProductForReader(reader);
            var unitName = reader.GetValue<string>("itemUnitName");
            var baseUnitName = reader.GetValue<string>("itemBaseUnitName");
            var unitUid = reader.GetValue<long?>("itemProductUnitUid");
            var baseUnitUid = reader.GetValue<long?>("itemBaseUnitUid");
            var exchangeQuantity = reader.GetValue<decimal?>("itemExchangeQuantity");
            var hasConfiguredUnit = unitUid.HasValue && unitUid.Value > 0;

            return new ProductionProductItem
            {
                ItemQuantity = reader.GetValue<decimal?>("itemQuantity"),
                Product = product,
                UnitInfo = new ProductionProductUnitInfo
                {
                    UnitUid = hasConfiguredUnit ? unitUid : null,
                    BaseUnitUid = baseUnitUid.GetValueOrDefault() > 0 ? baseUnitUid : null,
                    UnitName = unitName,
                    BaseUnitName = baseUnitName,
                    ExchangeQuantity = hasConfiguredUnit ? exchangeQuantity.GetValueOrDefault() : 1m,
                    IsValid = !hasConfiguredUnit || (exchangeQuantity.GetValueOrDefault() > 0 && !string.IsNullOrWhiteSpace(unitName))
                }
            };
        }

        /// <summary>
        /// A zero or negative page size falls back to 20.
        /// </summary>
        private static int NormalizePageSize(int pageSize)
        {
            return pageSize > 0 ? pageSize : 20;
        }

        /// <summary>
        /// Page numbers are 1-based, and any value of 1 or less maps to offset 0. For example,
        /// pageNum 3 with pageSize 15 gives offset 30.
        /// </summary>
        private static int NormalizePageOffset(int pageNum, int pageSize)
        {
            return Math.Max(0, pageNum - 1) * NormalizePageSize(pageSize);
        }
    }
}
