using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The synced restaurant tables (table restaurantTable, joined on uId by the pending-order SQL,
    /// with the columns RestaurantTable.Create reads) and the open-table rules. Written from its
    /// callers: the print templates name a ticket's table by uid, the deposit module's table picker
    /// and the restaurant floor list the enabled tables of a type, the cart reads a table's
    /// open-table rules. The product-table links are called by no built file.
    /// </summary>
    public class RestaurantTableRepository : IRestaurantTableRepository
    {
        /// <summary>
        /// The table as stored (a disabled table still names the tickets made at it), or null.
        /// </summary>
        public RestaurantTable GetRestaurantTableByUId(long uId)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM restaurantTable WHERE uId = @uId", new SQLiteParameter("@uId", uId))
                        .ToObjects(RestaurantTable.Create).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据编号获取餐桌失败：" + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// The enabled tables of the type (no type stored counts as 0), in the given areas when any
        /// are given.
        /// </summary>
        public IEnumerable<RestaurantTable> GetRanges(int tableType, params long[] areaUids)
        {
            return QueryTables("SELECT t.* FROM restaurantTable t", "", tableType, areaUids);
        }

        /// <summary>
        /// The enabled tables of every type (a switched-off table is a deleted or locked one), in
        /// table order.
        /// </summary>
        public IEnumerable<RestaurantTable> GetRanges()
        {
            return QueryTables("SELECT t.* FROM restaurantTable t", " ORDER BY t.tableOrder", null, null);
        }

        /// <summary>
        /// As GetRanges(tableType, areaUids), by area in the areas' order (ifnull(sortNo, uid), as
        /// RestaurantAreaRepsoitory.GetRangesBySortNo lists them; a table of no listed area last),
        /// then in table order within an area.
        /// </summary>
        public IEnumerable<RestaurantTable> GetRangesByAreaSort(int tableType, params long[] areaUids)
        {
            return QueryTables("SELECT t.* FROM restaurantTable t LEFT JOIN restaurantArea a ON a.uId = t.restaurantAreaUId",
                " ORDER BY a.uId IS NULL, ifnull(a.sortNo, a.uId), t.tableOrder", tableType, areaUids);
        }

        private static List<RestaurantTable> QueryTables(string select, string orderBy, int? tableType, long[] areaUids)
        {
            var result = new List<RestaurantTable>();
            try
            {
                var parameters = new List<SQLiteParameter>();
                string sql = select + " WHERE t.enable = 1";
                if (tableType.HasValue)
                {
                    sql += " AND IFNULL(t.tableType, 0) = @tableType";
                    parameters.Add(new SQLiteParameter("@tableType", tableType.Value));
                }
                if (areaUids != null && areaUids.Length > 0)
                {
                    sql += " AND t.restaurantAreaUId IN (" + PosDbRows.InList(areaUids.Distinct(), parameters, "@areaUid") + ")";
                }
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    result = conn.GetDataTable(sql + orderBy, parameters.ToArray()).ToObjects(RestaurantTable.Create);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取餐桌失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Every open-table rule (开台必点规则, table restaurantOpenTableRule) with its dishes
        /// (restaurantOpenTableProduct) and tables (restaurantOpenTableArea), as synced: the callers
        /// keep the enabled ones.
        /// </summary>
        public List<RestaurantOpenTableRuleDTO> GetRestaurantOpenTableRules()
        {
            return QueryOpenTableRules("SELECT * FROM restaurantOpenTableRule");
        }

        /// <summary>
        /// The open-table rules bound to the table; tableUid 0 gives the rules bound to no table
        /// (those that do not tell tables apart).
        /// </summary>
        public List<RestaurantOpenTableRuleDTO> GetRestaurantOpenTableRulesByTableUid(long tableUid)
        {
            return QueryOpenTableRules("SELECT * FROM restaurantOpenTableRule r WHERE " + (tableUid == 0
                    ? "NOT EXISTS (SELECT 1 FROM restaurantOpenTableArea a WHERE a.ruleUid = r.uid)"
                    : "EXISTS (SELECT 1 FROM restaurantOpenTableArea a WHERE a.ruleUid = r.uid AND a.tableUid = @tableUid)"),
                new SQLiteParameter("@tableUid", tableUid));
        }

        private static List<RestaurantOpenTableRuleDTO> QueryOpenTableRules(string ruleSql, params SQLiteParameter[] parameters)
        {
            var result = new List<RestaurantOpenTableRuleDTO>();
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    var rules = conn.GetDataTable(ruleSql, parameters).ToObjects(row => new RestaurantOpenTableRule
                    {
                        Uid = row.GetValue<long>("uid"),
                        UserID = row.GetValue<long>("userId"),
                        OpenTableType = row.GetValue<int>("openTableType"),
                        RuleType = row.GetValue<int>("ruleType"),
                        Enable = row.GetValue<int>("enable"),
                        CreatedDateTime = row.GetValue<DateTime>("createdDateTime"),
                        UpdatedDatetime = row.GetValue<DateTime>("updatedDatetime")
                    });
                    if (rules.Count == 0)
                    {
                        return result;
                    }
                    var ruleParams = new List<SQLiteParameter>();
                    string inRules = PosDbRows.InList(rules.Select(o => o.Uid).Distinct(), ruleParams, "@ruleUid");
                    var products = conn.GetDataTable("SELECT * FROM restaurantOpenTableProduct WHERE ruleUid IN (" + inRules + ")", ruleParams.ToArray())
                        .ToObjects(row => new RestaurantOpenTableProduct
                        {
                            RuleUserId = row.GetValue<long>("ruleUserId"),
                            RuleUid = row.GetValue<long>("ruleUid"),
                            ProductUid = row.GetValue<long>("productUid"),
                            DishType = row.GetNullableValue<int>("dishType"),
                            PromotionRuleUserId = row.GetNullableValue<long>("promotionRuleUserId"),
                            PromotionRuleUid = row.GetValue<long>("promotionRuleUid")
                        });
                    var tables = conn.GetDataTable("SELECT * FROM restaurantOpenTableArea WHERE ruleUid IN (" + inRules + ")", ruleParams.ToArray())
                        .ToObjects(row => new RestaurantOpenTableArea
                        {
                            RuleUserId = row.GetValue<long>("ruleUserId"),
                            RuleUid = row.GetValue<long>("ruleUid"),
                            TableUid = row.GetValue<long>("tableUid")
                        });
                    result = rules.Select(rule => new RestaurantOpenTableRuleDTO
                    {
                        Rule = rule,
                        Products = products.Where(o => o.RuleUid == rule.Uid).ToList(),
                        Tables = tables.Where(o => o.RuleUid == rule.Uid).ToList()
                    }).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取开台必点规则失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Whether a queue (排队等位) table type is tied to the table (table queueTableRuleItemRelate).
        /// </summary>
        public bool IsExistQueueTableRuleItemRelate(long tableUid)
        {
            return PosDbRows.Scalar("SELECT 1 FROM queueTableRuleItemRelate WHERE tableUid = @tableUid LIMIT 1", new SQLiteParameter("@tableUid", tableUid)) != null;
        }

        /// <summary>
        /// The tables of the uids as stored (a ticket's tables, switched off since or not), in table
        /// order; unknown uids are left out.
        /// </summary>
        public IEnumerable<RestaurantTable> GetRanges(IEnumerable<long> tableUids)
        {
            var parameters = new List<SQLiteParameter>();
            string inList = PosDbRows.InList((tableUids ?? Enumerable.Empty<long>()).Distinct(), parameters);
            if (parameters.Count == 0)
            {
                return new List<RestaurantTable>();
            }
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM restaurantTable WHERE uId IN (" + inList + ") ORDER BY tableOrder", parameters.ToArray())
                        .ToObjects(RestaurantTable.Create);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据编号获取餐桌失败：" + ex.ToString());
            }
            return new List<RestaurantTable>();
        }

        /// <summary>
        /// The names of the tables by uid (for the host's table log). The till's restaurantTable holds
        /// the one account's tables (033 RestaurantTableService writes no userId), so userId does not
        /// filter here.
        /// </summary>
        public Dictionary<long, string> GetTableName(int userId, List<long> tableUids)
        {
            var result = new Dictionary<long, string>();
            foreach (var table in GetRanges(tableUids))
            {
                result[table.UId] = table.Name;
            }
            return result;
        }

        public IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTables()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTablesByTableUid(long tableUid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTablesByProductUids(IEnumerable<long> productUids)
        {
            throw new NotSupportedException();
        }
    }
}
