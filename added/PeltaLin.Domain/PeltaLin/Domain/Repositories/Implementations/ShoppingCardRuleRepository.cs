using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The synced shopping card rules (table shoppingCardRule, read as 033 ShoppingCardRuleService
    /// reads it) and their product selection rules (tables shoppingCardProductSelectionRule and
    /// shoppingCardProductSelectionRuleItem, the sync's SyncShoppingCardProductSelectionRule(Item),
    /// with the columns the two objects' Create read). Written from its callers: the checkout hands
    /// each card's selection rule to the discount engine, the card list and the charge-rule gift text
    /// name the rule, the recharge receipt lists the rules.
    /// </summary>
    public class ShoppingCardRuleRepository : IShoppingCardRuleRepository
    {
        /// <summary>
        /// As 033 ShoppingCardRuleService: an enabled rule, or an empty rule (Uid 0) when none is
        /// found, which the card list shows as "not this store's card".
        /// </summary>
        public ShoppingCardRule GetShoppingCardRuleByUId(long uid)
        {
            var shoppingCardRule = new ShoppingCardRule();
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    var rule = conn.GetDataTable("SELECT * FROM shoppingCardRule WHERE uid = @Uid and enable=1", new SQLiteParameter("@Uid", uid))
                        .ToObjects(Create).FirstOrDefault();
                    if (rule != null)
                    {
                        shoppingCardRule = rule;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据ID获取购物卡规则时失败：" + ex.ToString());
            }
            return shoppingCardRule;
        }

        /// <summary>
        /// As 033 ShoppingCardRuleService.GetAllShoppingCardRules: the rules on sale (allowSell unset
        /// counts as on sale), switched off or not.
        /// </summary>
        public IEnumerable<ShoppingCardRule> GetAllShoppingCardRule()
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM shoppingCardRule where ifnull(allowSell,1)=1").ToObjects(Create);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有购物卡规则时失败：" + ex.ToString());
            }
            return new List<ShoppingCardRule>();
        }

        /// <summary>
        /// The selection rules of the given shopping card rules, each with its items; a rule with no
        /// selection rule row is not in the result.
        /// </summary>
        public IEnumerable<ShoppingCardProductSelectionRule> GetShoppingCardProductSelectionRules(List<long> shoppingCardUids)
        {
            var result = new List<ShoppingCardProductSelectionRule>();
            if (shoppingCardUids == null || shoppingCardUids.Count == 0)
            {
                return result;
            }
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    var ruleParams = shoppingCardUids.Distinct().Select((uid, i) => new SQLiteParameter("@ruleUid" + i, uid)).ToArray();
                    result = conn.GetDataTable("SELECT * FROM shoppingCardProductSelectionRule WHERE shoppingCardRuleUid IN (" + string.Join(",", ruleParams.Select(p => p.ParameterName)) + ")", ruleParams)
                        .ToObjects(ShoppingCardProductSelectionRule.Create);
                    if (result.Count > 0)
                    {
                        var itemParams = result.Select((rule, i) => new SQLiteParameter("@selectionRuleUid" + i, rule.Uid)).ToArray();
                        var items = conn.GetDataTable("SELECT * FROM shoppingCardProductSelectionRuleItem WHERE productSelectionRuleUid IN (" + string.Join(",", itemParams.Select(p => p.ParameterName)) + ")", itemParams)
                            .ToObjects(ShoppingCardProductSelectionRuleItem.Create);
                        foreach (var rule in result)
                        {
                            rule.ShoppingCardProductSelectionRuleItems = items.Where(o => o.ProductSelectionRuleUid == rule.Uid).ToList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取购物卡有效产品方案时失败：" + ex.ToString());
            }
            return result;
        }

        private static ShoppingCardRule Create(DataRow row)
        {
            return new ShoppingCardRule
            {
                Uid = row.GetValue<long>("uid", 0L),
                Name = row.GetValue<string>("name", null),
                DurationInDays = row.GetValue<int>("durationInDays", 0),
                Enable = row.GetValue<int>("enable", 0),
                UserId = row.GetValue<long>("userId", 0L)
            };
        }
    }
}
