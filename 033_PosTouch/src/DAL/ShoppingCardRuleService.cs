/*
 * Reads shopping-card rules and their category bindings from the local SQLite store. Each public
 * method runs one query through DBHelper and turns the rows into domain objects with the private
 * dbReader or dbBasisReader mappers. Every method catches its own exceptions, logs them and
 * returns a fallback (false, an empty list or an empty rule object), so callers never see a
 * database error and cannot tell a failure from no data. GetChargeShoppingCardRuleByChargeRule
 * also joins charge rules and extends each rule's Name with gift and reward details. All members
 * are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;

using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// 购物卡规则数据库操作服务
    /// </summary>
    class ShoppingCardRuleService
    {
        /// <summary>
        /// 是否存在购物卡
        /// </summary>
        /// <returns></returns>
        public static bool IsExistsRule()
        {
            bool retValue = false;
            // A rule counts as present when enable is NULL or 1, and LIMIT 1 stops at the first
            // match, so the query yields at most the single value 1.
            var sql = "SELECT 1 FROM shoppingCardRule WHERE enable IS NULL OR enable = 1 LIMIT 1";
            try
            {
                retValue = DBHelper.GetScalar(sql) > 0;
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                // Both catch blocks leave retValue false, so a failed lookup reads the same as no
                // rules existing.
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在购物卡时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据ID获取是否存在购物卡时失败（Exception）：" + ex.ToString());
            }

            return retValue;
        }

        /// <summary>
        /// 通过Uid获取购物卡规则实
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static PeltaLin.Domain.Objects.ShoppingCardRule GetShoppingCardRuleByUId(long uid)
        {
            // Starts as an empty rule so the method never returns null. When no row matches or the
            // query fails, the caller gets this blank object with default fields and has to check
            // a field such as Uid.
            PeltaLin.Domain.Objects.ShoppingCardRule shoppingCardRule = new PeltaLin.Domain.Objects.ShoppingCardRule();
            // Only rows whose enable is exactly 1 match here, so a rule whose enable is NULL is
            // counted by IsExistsRule but not returned by this lookup.
            var sql = @"SELECT * FROM shoppingCardRule WHERE uid = @Uid and enable=1";
            try
            {
                System.Data.SQLite.SQLiteParameter[] param = new System.Data.SQLite.SQLiteParameter[] 
                { 
                    new System.Data.SQLite.SQLiteParameter("@Uid", uid)
                };
                using (var reader = DBHelper.GetReader(sql, param))
                {
                    // Only the first matching row is read; any further rows are ignored.
                    if (reader.Read())
                    {
                        shoppingCardRule = dbReader(reader);
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据ID获取购物卡规则时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据ID获取购物卡规则时失败（Exception）：" + ex.ToString());
            }
            return shoppingCardRule;
        }

        /// <summary>
        /// 购物卡规则实
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<PeltaLin.Domain.Objects.ShoppingCardRule> GetAllShoppingCardRules()
        {
            List<PeltaLin.Domain.Objects.ShoppingCardRule> retValue = new List<PeltaLin.Domain.Objects.ShoppingCardRule>();
            // ifnull treats a NULL allowSell as 1, so only rules with allowSell set to another
            // value are excluded. enable is not checked at all here.
            var sql = @"SELECT * FROM shoppingCardRule where ifnull(allowSell,1)=1";

            try
            {
                // Rows are mapped one by one. If reading fails midway, the rules already added are
                // still returned after the error is logged.
                using (var reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        retValue.Add(dbReader(reader));
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有购物卡规则时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有购物卡规则时失败（Exception）：" + ex.ToString());
            }

            return retValue;
        }
        /// <summary>
        /// 购物卡规实
        /// </summary>
        /// <param name="customerCategoryUid">顾卡分类ID</param>
        /// <param name="currAmount">消金额</param>
        /// <returns>规则</returns>
        public static List<PeltaLin.Domain.Objects.ShoppingCardRule> GetChargeShoppingCardRuleByChargeRule(long customerCategoryUid, decimal currAmount)
        {
            List<PeltaLin.Domain.Objects.ShoppingCardRule> retValue = new List<PeltaLin.Domain.Objects.ShoppingCardRule>();
            // A rule is returned for each charge rule that meets all of these conditions: enabled
            // (NULL or 1), not expired (expiredDate on or after today's local date), chargeType 1,
            // open to all customer categories (NULL or 0) or to the given one, and requireAmount
            // not above currAmount. ORDER BY requireAmount DESC puts the highest reached threshold
            // first. For example, with thresholds 100, 500 and 1000 and currAmount 600, rows come
            // back for 500 and then 100. A card rule referenced by several matching charge rules
            // appears once per charge rule.
            var sql = @"SELECT scr.*, cr.giftAmount, cr.rewardType, cr.rewardTimes FROM shoppingCardRule scr INNER JOIN chargeRule cr ON scr.uid = cr.chargeShoppingCardRuleUid WHERE (cr.enable IS NULL or cr.enable = 1) AND (cr.expiredDate IS NULL OR cr.expiredDate >= date('now', 'localtime')) AND cr.chargeType = 1 AND (IFNULL(cr.CustomerCategoryUid, 0) = 0 OR cr.CustomerCategoryUid = @ccUId) AND cr.requireAmount <= @requireAmount ORDER BY cr.requireAmount DESC";

            try
            {
                System.Data.SQLite.SQLiteParameter[] param = new System.Data.SQLite.SQLiteParameter[] 
                { 
                    new System.Data.SQLite.SQLiteParameter("@ccUId", customerCategoryUid),
                    new System.Data.SQLite.SQLiteParameter("@requireAmount", currAmount)
                };
                using (var reader = DBHelper.GetReader(sql, param))
                {
                    PeltaLin.Domain.Objects.ShoppingCardRule shoppingCardRule = null;
                    while (reader.Read())
                    {
                        // dbReader reads only the shoppingCardRule columns from scr.*; the three
                        // joined charge-rule columns are read below.
                        shoppingCardRule = dbReader(reader);
                        if (DBNull.Value != reader["giftAmount"])
                        {
                            // Appends the gift amount in parentheses, formatted by
                            // AppConvert.ToMoney, so a rule named Gold with giftAmount 50 becomes
                            // Gold followed by the formatted 50 in parentheses.
                            shoppingCardRule.Name = shoppingCardRule.Name + "(" + AppConvert.ToMoney(Convert.ToDecimal(reader["giftAmount"]), false) + ")";
                        }
                        // The reward suffix needs both rewardType and rewardTimes. If either is
                        // NULL, the name keeps only the gift part.
                        if (DBNull.Value != reader["rewardType"] && DBNull.Value != reader["rewardTimes"])
                        {
                            int rewardType = Convert.ToInt32(reader["rewardType"]);
                            int rewardTimes = Convert.ToInt32(reader["rewardTimes"]);
                            // rewardType 1, 2 and 3 give a return schedule in days, weeks or
                            // months. For rewardType 2 with rewardTimes 4, the name gains 【按4周返还】;
                            // any other type adds nothing.
                            switch (rewardType)
                            {
                                case 1:
                                    shoppingCardRule.Name += "【按" + rewardTimes + "天返还】";
                                    break;
                                case 2:
                                    shoppingCardRule.Name += "【按" + rewardTimes + "周返还】";
                                    break;
                                case 3:
                                    shoppingCardRule.Name += "【按" + rewardTimes + "月返还】";
                                    break;
                            }
                        }
                        // dbReader creates a new object for each row, so every list entry is
                        // distinct even though the variable is reused.
                        retValue.Add(shoppingCardRule);
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据充值规则获取充值位置时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据充值规则获取充值位置时失败（Exception）：" + ex.ToString());
            }

            return retValue;
        }

        /// <summary>
        /// 根据购物卡规则编号获取应用的分类
        /// </summary>
        /// <param name="shoppingCardRuleUid">购物卡规则编号</param>
        /// <returns></returns>
        public static List<PeltaLin.Domain.Objects.ShoppingCardBasis> GetShoppingCardBasisByRuleId(long shoppingCardRuleUid)
        {
            List<PeltaLin.Domain.Objects.ShoppingCardBasis> retValue = new List<PeltaLin.Domain.Objects.ShoppingCardBasis>();
            // Returns every category binding of the rule with no enable filter; a rule with no
            // bindings yields an empty list.
            var sql = "SELECT * FROM shoppingCardBasis WHERE shoppingCardRuleUid = @ShoppingCardRuleUid";

            try
            {
                System.Data.SQLite.SQLiteParameter[] param = new System.Data.SQLite.SQLiteParameter[] 
                { 
                    new System.Data.SQLite.SQLiteParameter("@ShoppingCardRuleUid", shoppingCardRuleUid)
                };
                using (var reader = DBHelper.GetReader(sql, param))
                {
                    while (reader.Read())
                    {
                        retValue.Add(dbBasisReader(reader));
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据购物卡规则编号获取应用的分类时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据购物卡规则编号获取应用的分类时失败（Exception）：" + ex.ToString());
            }

            return retValue;
        }

        /// <summary>
        /// DataReader转换为实
        /// </summary>
        /// <param name="reader">数据流</param>
        /// <returns>购物卡规则实</returns>
        private static PeltaLin.Domain.Objects.ShoppingCardRule dbReader(PeltaLin.Domain.Objects.DBThreadDataReader reader)
        {
            // Each column is copied only when it is not NULL, so a NULL column leaves its property
            // at the default of the new object.
            PeltaLin.Domain.Objects.ShoppingCardRule retValue = new PeltaLin.Domain.Objects.ShoppingCardRule();
            if (DBNull.Value != reader["uid"])
            {
                retValue.Uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["name"])
            {
                retValue.Name = Convert.ToString(reader["name"]);
            }
            if (DBNull.Value != reader["durationInDays"])
            {
                retValue.DurationInDays = Convert.ToInt32(reader["durationInDays"]);
            }
            if (DBNull.Value != reader["enable"])
            {
                retValue.Enable = Convert.ToInt32(reader["enable"]);
            }
            if (DBNull.Value != reader["userId"])
            {
                retValue.UserId = Convert.ToInt64(reader["userId"]);
            }

            return retValue;
        }

        /// <summary>
        /// DataReader转换为实体
        /// </summary>
        /// <param name="reader">数据流</param>
        /// <returns>购物卡规则应用分类实体</returns>
        private static PeltaLin.Domain.Objects.ShoppingCardBasis dbBasisReader(PeltaLin.Domain.Objects.DBThreadDataReader reader)
        {
            // Maps a shoppingCardBasis row the same way, leaving NULL columns at their defaults.
            PeltaLin.Domain.Objects.ShoppingCardBasis retValue = new PeltaLin.Domain.Objects.ShoppingCardBasis();
            if (DBNull.Value != reader["uid"])
            {
                retValue.Uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["categoryUid"])
            {
                retValue.CategoryUid = Convert.ToInt64(reader["categoryUid"]);
            }
            if (DBNull.Value != reader["shoppingCardRuleUid"])
            {
                retValue.ShoppingCardRuleUid = Convert.ToInt64(reader["shoppingCardRuleUid"]);
            }
            if (DBNull.Value != reader["shoppingCardRuleUserId"])
            {
                retValue.ShoppingCardRuleUserId = Convert.ToInt64(reader["shoppingCardRuleUserId"]);
            }

            return retValue;
        }
    }
}
