/*
 * Reads promotion combo data from the PeltaLinMobile SQLite database: combo groups, the combos in
 * them, their products and their option packages. Each method builds its query and runs it on a
 * connection from DBConnectionFactory inside a using block, so the connection is disposed before
 * any rows are mapped. The DataTable is then turned into domain objects through the Create
 * factories. Most group queries join promotionRule and keep only groups whose rule window contains
 * the current local time and whose rule is enabled or has no enable flag. Most methods catch
 * exceptions, log them and return an empty array or null; three let errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;

using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Objects;


namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PromotionComboRepository : IPromotionComboRepository
    {
        /// <summary>
        /// Returns active combo groups, optionally limited to groups shown in a category and to
        /// given tables. On any error it logs and returns an empty array.
        /// </summary>
        public IEnumerable<PromotionComboGroup> GetPromotionComboGroup(bool showInCategory = true, IEnumerable<long> tableUids = null)
        {
            try
            {
                // The rule filters keep a group when its rule started at or before now and ends at
                // or after now, both bounds inclusive and in local time. A NULL enable flag counts
                // as enabled. DISTINCT is needed because the optional left join below gives one
                // row per linked table, which would repeat a group. In SQLite, 'x is null'
                // evaluates to 0 or 1, so the ordering puts NULL sortValue or id last: sortValues
                // 3, NULL, 1 come out as 1, 3, NULL.
                var sqlStatement = SqlStatements.Select("DISTINCT c.*")
                .From("promotionComboGroup c")
                .InnerJoin("promotionRule r", "c.promotionRuleUId = r.uid")
                .Where("r.startDatetime <= datetime('now','localtime')")
                .Where("r.[endDatetime] >= datetime('now','localtime')")
                .Where("(r.enable IS NULL or r.enable == 1)")
                .OrderBy("sortValue is null,sortValue,id is null, id");

                if (showInCategory)
                    sqlStatement.Where("c.showInCategory = 1");

                // A group passes when it has no show-table row at all, because the left join then
                // gives a NULL tableUid and the group is shown for every table. It also passes
                // when it has a row for one of the given tables. Groups linked only to other
                // tables drop out. The ids are longs joined as text, so {3,7} gives 'in (3,7)'. A
                // null or empty list skips the join.
                if (tableUids?.Any() == true)
                {
                    sqlStatement.LeftOuterJoin(new TableClause("promotionComboShowTable p1"), "c.uId=p1.promotionComboGroupUid")
                        .Where(string.Format("(p1.tableUid is NULL OR p1.tableUid in ({0}))", string.Join(",", tableUids)));
                }

                // The DataTable outlives the using block and is mapped after the connection is
                // disposed.
                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetDataTable(sqlStatement);
                }
                var rs = dt.ToObjects(row => PromotionComboGroup.Create(row));
                return rs;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取套餐分类失败：" + e.ToString());
            }
            // Reached only after an exception has been logged.
            return new PromotionComboGroup[0];
        }

        /// <summary>
        /// Pages active groups in one combo category, or groups with no category when categoryUid
        /// is null. recordCount receives the total count from GetPageDatas.
        /// </summary>
        public IEnumerable<PromotionComboGroup> GetPromotionComboGroup(long? categoryUid, int pageNum, int pageSize, out int recordCount, bool showInCategory = true)
        {
            try
            {
                var sqlStatement = SqlStatements.Select("c.*")
                .From("promotionComboGroup c")
                .InnerJoin("promotionRule r", "c.promotionRuleUId = r.uid")
                .Where("r.startDatetime <= datetime('now','localtime')")
                .Where("r.[endDatetime] >= datetime('now','localtime')")
                .Where("(r.enable IS NULL or r.enable == 1)")
                .OrderBy("sortValue");
                // Comparing with NULL through '=' matches no row in SQL, so a null categoryUid
                // needs the separate 'is null' condition. The @categoryUid parameter is still
                // passed in both cases.
                if (categoryUid.HasValue)
                {
                    sqlStatement = sqlStatement.Where("comboCategoryUid = @categoryUid");
                }
                else
                {
                    sqlStatement = sqlStatement.Where("comboCategoryUid is null");
                }
                if (showInCategory)
                    sqlStatement = sqlStatement.Where(" c.showInCategory = 1");
                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetPageDatas(sqlStatement, pageNum, pageSize, out recordCount, new SQLiteParameter("@categoryUid", categoryUid));
                }
                var rs = dt.ToObjects(row => PromotionComboGroup.Create(row));
                return rs;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取套餐分类失败：" + e.ToString());
            }
            // An out parameter must be assigned on every path, so the catch path sets recordCount
            // to 0 next to the empty result.
            recordCount = 0;
            return new PromotionComboGroup[0];
        }

        /// <summary>
        /// Finds one active group by exact thirdPartySkuCode and returns the first mapped row.
        /// After a logged error it returns null.
        /// </summary>
        public PromotionComboGroup GetPromotionComboGroup(string code, bool showInCategory = true)
        {
            try
            {
                var sqlStatement = SqlStatements.Select("c.*")
                .From("promotionComboGroup c")
                .InnerJoin("promotionRule r", "c.promotionRuleUId = r.uid")
                .Where("r.startDatetime <= datetime('now','localtime')")
                .Where("r.[endDatetime] >= datetime('now','localtime')")
                .Where("(r.enable IS NULL or r.enable == 1)")
                .Where("c.thirdPartySkuCode=@code");
                if (showInCategory)
                    sqlStatement = sqlStatement.Where(" c.showInCategory = 1");
                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetDataTable(sqlStatement, new SQLiteParameter("@code", code));
                }
                var rs = dt.FirstOrDefault(row => PromotionComboGroup.Create(row));
                return rs;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取套餐失败：" + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Pages active groups whose comboName or thirdPartySkuCode contains the keyword.
        /// </summary>
        public IEnumerable<PromotionComboGroup> GetPromotionComboGroup(string keyword, int pageNum, int pageSize, out int recordCount, bool showInCategory = true)
        {
            try
            {
                // The pattern is built inside SQL with '||', so the keyword stays a bound
                // parameter: 'tea' becomes '%tea%'. An empty keyword gives '%%', which matches
                // every non-null value. LIKE in SQLite ignores case for ASCII letters by default.
                var sqlStatement = SqlStatements.Select("c.*")
                .From("promotionComboGroup c")
                .InnerJoin("promotionRule r", "c.promotionRuleUId = r.uid")
                .Where("r.startDatetime <= datetime('now','localtime')")
                .Where("r.[endDatetime] >= datetime('now','localtime')")
                .Where("(r.enable IS NULL or r.enable == 1)")
                .Where("(c.comboName like '%'||@keyword||'%' or c.thirdPartySkuCode like '%'||@keyword||'%')")
                .OrderBy("sortValue");
                if (showInCategory)
                    sqlStatement = sqlStatement.Where(" c.showInCategory = 1");
                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetPageDatas(sqlStatement, pageNum, pageSize, out recordCount, new SQLiteParameter("@keyword", keyword));
                }
                var rs = dt.ToObjects(row => PromotionComboGroup.Create(row));
                return rs;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取套餐分类失败：" + e.ToString());
            }
            recordCount = 0;
            return new PromotionComboGroup[0];
        }



        /// <summary>
        /// Fetches groups by uid with no rule or showInCategory filter, so expired or disabled
        /// groups are included. A null or empty list returns an empty array without querying.
        /// Errors are not caught here.
        /// </summary>
        public IEnumerable<PromotionComboGroup> GetPromotionComboGroups(IEnumerable<long> groupUids)
        {
            if (groupUids == null || !groupUids.Any())
            {
                return new PromotionComboGroup[0];
            }

            // The ids are longs, so joining them gives plain numerals such as 'in (12,15)'.
            string cmdText = "SELECT c.* FROM promotionComboGroup c "
                + " WHERE c.uid in (" + string.Join(",", groupUids) + ")";
            DataTable dt;
            using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
            {
                dt = dbConnection.GetDataTable(cmdText);
            }
            var groups = dt.ToObjects(row => PromotionComboGroup.Create(row));
            return groups;
        }

        /// <summary>
        /// Same uid lookup as GetPromotionComboGroups, but it keeps only groups whose rule is
        /// active now and enabled. Exceptions propagate to the caller.
        /// </summary>
        public IEnumerable<PromotionComboGroup> GetEnablePromotionComboGroups(IEnumerable<long> groupUids)
        {
            var sqlStatement = SqlStatements.Select("c.*")
                .From("promotionComboGroup c")
                .InnerJoin("promotionRule r", "c.promotionRuleUId = r.uid")
                .Where("r.startDatetime <= datetime('now','localtime')")
                .Where("r.[endDatetime] >= datetime('now','localtime')")
                .Where("(r.enable IS NULL or r.enable == 1)")
                .Where("c.uid in (" + string.Join(",", groupUids) + ")");

            DataTable dt;
            using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
            {
                dt = dbConnection.GetDataTable(sqlStatement);
            }
            var groups = dt.ToObjects(row => PromotionComboGroup.Create(row));
            return groups;
        }

        public PromotionComboGroup GetPromotionComboGroup(long groupUid)
        {
            string cmdText = "SELECT c.* FROM promotionComboGroup c "
                + " WHERE c.uid =@groupUid";
            DataTable dt;
            using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
            {
                dt = dbConnection.GetDataTable(cmdText, new SQLiteParameter("@groupUid", groupUid));
            }
            var group = dt.FirstOrDefault(row => PromotionComboGroup.Create(row));
            return group;
        }


        /// <summary>
        /// Reads every row of promotionCombo with no filter. On error it logs and returns null
        /// rather than an empty sequence, so callers must check for null.
        /// </summary>
        public IEnumerable<PromotionCombo> GetAllPromotionCombos()
        {
            IEnumerable<PromotionCombo> combos = null;
            try
            {
                var sqlText = "SELECT * FROM promotionCombo";
                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetDataTable(sqlText);
                }
                combos = dt.ToObjects(row => PromotionCombo.Create(row));

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return combos;
        }


        /// <summary>
        /// Lists the products of one combo group and skips products whose enable flag is set to
        /// anything but 1. After a logged error it returns null.
        /// </summary>
        public IEnumerable<PromotionComboProduct> GetComboProducts(long groupUid)
        {
            List<PromotionComboProduct> products = null;
            try
            {
                // Both product and promotionCombo have a uid column, so 'c.uid promotionComboUid'
                // exposes the combo's uid under its own name beside the '*' columns. The left join
                // keeps combos that have no option package. Their a.packageOrder is NULL, which
                // SQLite sorts first in ascending order.
                var sql = SqlStatements.Select("*,c.uid promotionComboUid")
                    .From("product p")
                    .InnerJoin("promotionCombo c", "p.uId = c.productUId ")
                    .LeftOuterJoin("promotionOptionPackage a","c.[promotionOptionPackageUid] = a.uid ")
                    .Where("promotionComboGroupUId = @pcgUId AND (p.enable IS NULL OR p.enable == 1)")
                    .OrderBy("a.packageOrder");

                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetDataTable(sql, new SQLiteParameter("@pcgUId", groupUid));
                }
                // Mapping here takes the whole DataTable rather than a per-row factory.
                products = PromotionComboProduct.Create(dt);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return products;

        }


        /// <summary>
        /// Returns the first combo linked to the given promotion rule. It returns null when there
        /// is none or when the query fails.
        /// </summary>
        public PromotionCombo GetPromotionCombo(long promotionRuleUid)
        {
            PromotionCombo combo = null;
            try
            {
                var sqlText = "SELECT * FROM promotionCombo where promotionRuleUId =@promotionRuleUId";
                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetDataTable(sqlText, new SQLiteParameter("@promotionRuleUId", promotionRuleUid));
                }
                combo = dt.FirstOrDefault(row => PromotionCombo.Create(row));

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return combo;
        }

        /// <summary>
        /// Loads option packages for a list of uids and returns null after a logged error.
        /// </summary>
        public IEnumerable<PromotionOptionPackage> GetPromotionOptionPackages(IEnumerable<long> uids)
        {
            IEnumerable<PromotionOptionPackage> packages = null;
            try
            {
                // The uids are longs joined into the IN list, so {2,8} gives 'in (2,8)'.
                var sqlText = "SELECT * FROM promotionOptionPackage where uid in (" + string.Join(",", uids) + ")";
                DataTable dt;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbConnection.GetDataTable(sqlText);
                }
                packages = dt.ToObjects(row => PromotionOptionPackage.Create(row));
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return packages;
        }
    }

}
