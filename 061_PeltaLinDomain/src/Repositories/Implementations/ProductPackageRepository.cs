/*
 * Loads product package data, namely package-to-product mappings, package options and packages,
 * from the PELTALIN SQLite database and maps DataTable rows to domain objects.
 * GetProductPackageMappings clones one filtered base statement into a product-keyed and a
 * group-keyed query and concatenates their results. Each method reads into a DataTable inside a
 * using block and maps rows after the connection is released; the single-uid methods log and
 * rethrow failures, while the list-based ones let exceptions propagate unlogged.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductPackageRepository : IProductPackageRepository
    {
        /// <summary>
        /// 获取商品的规格映射
        /// </summary>
        /// <param name="productUids"></param>
        /// <param name="groupUids"></param>
        /// <param name="packageType">0-规格 1-套餐</param>
        /// <param name="fixedCharge">0-单品 1-包厢</param>
        /// <returns></returns>
        public IEnumerable<ProductPackageMapping> GetProductPackageMappings(IEnumerable<long> productUids, IEnumerable<long> groupUids, int packageType,int fixedCharge)
        {
            // Shared filter: the joined package must be enabled, have a modeWay containing 2, and
            // match packageType and fixedCharge, with a null fixedCharge treated as 1. These WHERE
            // tests on a drop mappings with no matching package row despite the outer join.
            var baseStatment = SqlStatements.Select("m.*")
                     .From("productPackageMapping m")
                     .LeftOuterJoin("productPackage a", "a.uid = m.packageUid")
                     .Where("ifnull(a.fixedCharge,1) =@fixedCharge")
                     .Where("a.enable =1")
                     .Where("a.modeWay like '%2%'")
                     .Where("a.packageType =@packageType"); ;
            SelectStatement productStatement = null;
            if (productUids != null && productUids.Any())
            {
                // Clone leaves the base statement untouched so the product filter does not leak
                // into the group query. The uids are inlined, so [5, 9] becomes m.productUid in
                // (5,9).
                productStatement = baseStatment.Clone()
                                    .Where("m.productUid in (" + string.Join(",", productUids) + ")");
            }

            SelectStatement groupStatement = null;
            if (groupUids != null && groupUids.Any())
            {
                // The group branch adds the combo group uid as an extra column and reaches
                // mappings through promotionRuleUid, so one group uid yields every mapping row
                // sharing that group's rule.
                groupStatement = baseStatment.Clone()
                                    .Columns("g.uid as promotioncombogroupUid")
                                    .LeftOuterJoin("promotioncombogroup g", "g.promotionRuleUid=m.promotionRuleUid")
                                    .Where("g.uid in (" + string.Join(",", groupUids) + ")");
            }

            DataTable productMappingTable = null;
            DataTable groupMappingTable = null;

            // Both queries share one connection, each with its own @packageType and @fixedCharge
            // parameters. When both uid lists are null or empty no query runs and an empty list is
            // returned.
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.PELTALIN))
            {
                if (productStatement != null)
                {
                    productMappingTable = connection.GetDataTable(productStatement,
                           new SQLiteParameter("@packageType", packageType),
                           new SQLiteParameter("@fixedCharge", fixedCharge));
                }
                if(groupStatement != null)
                {
                    groupMappingTable = connection.GetDataTable(groupStatement,
                           new SQLiteParameter("@packageType", packageType),
                           new SQLiteParameter("@fixedCharge", fixedCharge));
                }
            }
            var mappings = new List<ProductPackageMapping>();
            // Product matches come first, then group matches; the two sets are not de-duplicated,
            // so a mapping found by both queries appears twice.
            if (productMappingTable != null)
                mappings.AddRange(productMappingTable.ToObjects<ProductPackageMapping>(row => ProductPackageMapping.Create(row), true));
            if (groupMappingTable != null)
                mappings.AddRange(groupMappingTable.ToObjects<ProductPackageMapping>(row => ProductPackageMapping.Create(row),true));
            return mappings;
        }
        /// <summary>
        /// 获取商品规格选项
        /// </summary>
        /// <param name="packageUids"></param>
        /// <returns></returns>
        public IEnumerable<ProductPackageOption> GetProductPackageOptionByPackageUids(IEnumerable<long> packageUids)
        {
            // Package uids are joined straight into the IN list, for example [3, 4] gives
            // o.packageUid in (3,4); a null sequence makes string.Join throw before any query.
            var statement = SqlStatements.Select("o.*")
                .From("productPackageOption o")
                .Where("o.packageUid in (" + string.Join(",", packageUids) + ")");
            DataTable optionTable;
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.PELTALIN))
            {
                optionTable = connection.GetDataTable(statement);
            }

            var options = optionTable.ToObjects<ProductPackageOption>(row => ProductPackageOption.Create(row), true);
            return options;
        }

        /// <summary>
        /// 获取商品规格
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        public IEnumerable<ProductPackage> GetProductPackagesByProductUid(long productUid)
        {
            // Only packages with a mapping row for the product survive, because the WHERE on
            // b.productUid discards unmatched rows of the left join; packageType null or 0 selects
            // the specification kind described on GetProductPackageMappings.
            var sql = @"select * from productPackage a
                               left join productPackageMapping b on a.uid = b.packageUid
                               where b.productUid = @productUid and enable=1 and (a.packageType is null or a.packageType =0)";
            try
            {
                DataTable table = null;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    table = dbConnection.GetDataTable(sql, new SQLiteParameter("@productUid", productUid));
                }

                // Only five properties are filled; other ProductPackage fields keep their
                // defaults.
                var result = table.ToObjects<ProductPackage>(row => new ProductPackage
                {
                    uid = row.GetValue<long>("uid"),
                    productUid = row.GetValue<long>("productUid"),
                    name = row.GetValue<string>("name"),
                    userId = row.GetValue<long>("userId"),
                    enable = row.GetValue<int>("enable")
                }, true);


                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 获取商品规格选项
        /// </summary>
        /// <param name="packageUid"></param>
        /// <returns></returns>
        public IEnumerable<ProductPackageOption> GetProductPackageOptionByPackageUid(long packageUid)
        {
            // The option name comes from the joined product and the weight data from
            // productCommonAttribute; both joins are outer, so an option without those rows is
            // still returned, and several attribute rows repeat the option.
            var sql = @"select a.*,p.name as optionName,p1.weight as Weight,p1.weightUnit from productPackageOption a
                               left join product p on a.optionProductUid=p.uid
                               left join productCommonAttribute p1 on p1.productUid=p.uId
                               where a.packageUid=@packageUid";
            try
            {
                DataTable table = null;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    table = dbConnection.GetDataTable(sql, new SQLiteParameter("@packageUid", packageUid));
                }
                
                // weightUnit is read as a nullable int, while Weight is read as a non-nullable
                // decimal.
                var result = table.ToObjects<ProductPackageOption>(row => new ProductPackageOption
                {
                    optionProductUid = row.GetValue<long>("optionProductUid"),
                    packageUid = row.GetValue<long>("packageUid"),
                    optionName = row.GetValue<string>("optionName"),
                    optionProductName = row.GetValue<string>("optionProductName"),
                    Weight = row.GetValue<decimal>("Weight"),
                    weightUnit= row.GetValue<int?>("weightUnit")
                }, true);

                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
        }

    }
}
