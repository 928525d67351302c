/*
 * Reads top-up (charge) rules from the local SQLite database and maps each row to a ChargeRule.
 * GetAllChargeRule runs one query that joins each rule to its customer categories, keeps rules
 * that are shown, enabled and inside their date window, and sorts them by requireAmount from high
 * to low. It loads the rows into a DataTable and passes each row to CreateChargeRule.
 * IsExistsChargeRuleOption checks whether any rule has a nonzero chargeType. Both public methods
 * log any exception and return an empty list or false instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;

namespace PosTouch.DAL
{
    /// <summary>
    /// 充值规则服务
    /// </summary>
    class ChargeRuleService
    {
        /// <summary>
        /// 获取全部的充值规则
        /// </summary>
        /// <returns></returns>
        public static List<ChargeRule> GetAllChargeRule()
        {
            // This list is returned only when an exception is caught. A successful query returns
            // the mapped list instead, even when it has no rows.
            var objs = new List<ChargeRule>();

            // newCustomerCategoryUid takes the joined category when a link row exists. Otherwise
            // it takes the rule's own customerCategoryUid, with 0 turned into -1. Example: a rule
            // with category 0 and no link rows yields -1. A rule linked to categories 5 and 7
            // yields two rows with the same uid, one for each category. A NULL flag or date passes
            // its filter.
            string sql = @"SELECT  ifnull(p.customerCategoryUid,(case a.customerCategoryUid when 0 then -1 else a.customerCategoryUid end)) as newCustomerCategoryUid,a.* FROM chargeRule a
                           Left join chargeRuleCustomerCategory p on a.uid = p.ruleUid
                           WHERE(showInRShop IS NULL OR showInRShop = 1) AND(enable IS NULL OR enable = 1) AND(expiredDate IS NULL OR expiredDate >= @date)  AND(startDate IS NULL OR startDate <= @date) ORDER BY requireAmount DESC";
            try
            {
                System.Data.DataTable dt;
                // The connection is disposed as soon as the DataTable is filled. The mapping below
                // then works only on the in-memory table.
                using (DBThreadConnection db = DBConnectionFactory.Create())
                {
                    // The same @date value, the current local time, is used for both the
                    // expiredDate and the startDate bounds. A rule therefore passes only when
                    // startDate <= now <= expiredDate, or when those dates are NULL.
                    dt = db.GetDataTable(sql, new System.Data.SQLite.SQLiteParameter("@date", DateTime.Now));
                }
                // Each DataRow is handed to CreateChargeRule, so the result has one ChargeRule per
                // joined row. It keeps the requireAmount DESC order of the query.
                return dt.ToObjects(row => { return CreateChargeRule(row); });
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // SQLite errors and all other errors are logged with different messages. Both then
                // fall through to return the empty list.
                LoggerFactory.GetLogger().ErrorAsync("获取充值规则时失败：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取充值规则时失败（Exception）：" + ex.ToString());
            }

            return objs;
        }

        /// <summary>
        /// 是否存在充值到哪的选项
        /// </summary>
        public static bool IsExistsChargeRuleOption()
        {
            bool result = false;
            // LIMIT 1 stops at the first matching rule. Rows whose chargeType is NULL never match,
            // because NULL <> 0 is not true in SQL.
            string sqlCommand = @"SELECT uid FROM chargeRule WHERE chargeType <> 0 LIMIT 1";

            try
            {
                // The method reports true only when the returned value, the uid of a matching
                // rule, is greater than zero.
                result = DBHelper.GetScalar(sqlCommand) > 0;
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("检查是否存在充值到哪的选项时出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("检查是否存在充值到哪的选项时出错（Exception）：" + ex.ToString());
            }

            // Stays false when the query throws, because the exception is only logged.
            return result;
        }

        /// <summary>
        /// Maps a row from a live reader, assigning a column only when it is not DBNull, so NULL
        /// columns leave the ChargeRule defaults. The query must alias newCustomerCategoryUid, as
        /// GetAllChargeRule's query does. It does not read startDate, the rate columns, ruleType,
        /// cronExpression or paymethods, which CreateChargeRule does read.
        /// </summary>
        private static ChargeRule dbReader(DBThreadDataReader reader)
        {
            ChargeRule chargeRule = new ChargeRule();

            if (DBNull.Value != reader["uid"])
            {
                chargeRule.Uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["userId"])
            {
                chargeRule.UserId = Convert.ToInt64(reader["userId"]);
            }

            if (DBNull.Value != reader["newCustomerCategoryUid"])
            {
                chargeRule.CustomerCategoryUid = Convert.ToInt64(reader["newCustomerCategoryUid"]);
            }
            if (DBNull.Value != reader["requireAmount"])
            {
                chargeRule.RequireAmount = Convert.ToDecimal(reader["requireAmount"]);
            }
            if (DBNull.Value != reader["chargeType"])
            {
                chargeRule.ChargeType = Convert.ToInt32(reader["chargeType"]);
            }
            if (DBNull.Value != reader["chargeShoppingCardRuleUid"])
            {
                chargeRule.ChargeShoppingCardRuleUid = Convert.ToInt64(reader["chargeShoppingCardRuleUid"]);
            }
            if (DBNull.Value != reader["giftAmount"])
            {
                chargeRule.GiftAmount = Convert.ToDecimal(reader["giftAmount"]);
            }
            if (DBNull.Value != reader["giftType"])
            {
                chargeRule.GiftType = Convert.ToInt32(reader["giftType"]);
            }
            if (DBNull.Value != reader["giftShoppingCardRuleUid"])
            {
                chargeRule.GiftShoppingCardRuleUid = Convert.ToInt64(reader["GiftShoppingCardRuleUid"]);
            }
            if (DBNull.Value != reader["expiredDate"])
            {
                chargeRule.ExpiredDate = Convert.ToDateTime(reader["expiredDate"]);
            }
            if (DBNull.Value != reader["enable"])
            {
                chargeRule.Enable = Convert.ToInt32(reader["enable"]);
            }
            if (DBNull.Value != reader["rewardType"])
            {
                chargeRule.RewardType = Convert.ToInt32(reader["rewardType"]);
            }
            if (DBNull.Value != reader["rewardTimes"])
            {
                chargeRule.RewardTimes = Convert.ToInt32(reader["rewardTimes"]);
            }
            if (DBNull.Value != reader["ruleUseTimesForOneCustomer"])
            {
                chargeRule.RuleUseTimesForOneCustomer = Convert.ToInt32(reader["ruleUseTimesForOneCustomer"]);
            }
            if (DBNull.Value != reader["giftPoint"])
            {
                chargeRule.GiftPoint = Convert.ToDecimal(reader["giftPoint"]);
            }
            if (DBNull.Value != reader["giftPassProductUid"])
            {
                chargeRule.GiftPassProductUid = Convert.ToInt64(reader["giftPassProductUid"]);
            }
            if (DBNull.Value != reader["giftCouponUid"])
            {
                chargeRule.GiftCouponUid = Convert.ToInt64(reader["giftCouponUid"]);
            }
            if (DBNull.Value != reader["ruleName"])
            {
                chargeRule.RuleName = Convert.ToString(reader["ruleName"]);
            }
            if (DBNull.Value != reader["allowCustomGiftValue"])
            {
                chargeRule.AllowCustomGiftValue = Convert.ToInt32(reader["allowCustomGiftValue"]);
            }
            if (DBNull.Value != reader["usageLimitType"])
            {
                chargeRule.usageLimitType = Convert.ToInt32(reader["usageLimitType"]);
            }
            if (DBNull.Value != reader["usageLimitDuration"])
            {
                chargeRule.usageLimitDuration = Convert.ToInt32(reader["usageLimitDuration"]);
            }
            if (DBNull.Value != reader["usageLimitRequireAmount"])
            {
                chargeRule.usageLimitRequireAmount = Convert.ToDecimal(reader["usageLimitRequireAmount"]);
            }
            if (DBNull.Value != reader["usageLimitGiftAmount"])
            {
                chargeRule.usageLimitGiftAmount = Convert.ToDecimal(reader["usageLimitGiftAmount"]);
            }

            return chargeRule;
        }

        /// <summary>
        /// Maps one DataRow from GetAllChargeRule's result. Required numeric ids and flags use
        /// GetValue, and optional values such as dates, counts, rates and usage limits use
        /// GetNullableValue. This keeps "not set" apart from zero for the optional fields.
        /// </summary>
        private static ChargeRule CreateChargeRule(System.Data.DataRow row)
        {
            // CustomerCategoryUid is read from the computed alias, not the raw column. A rule with
            // no linked categories and category 0 therefore gets -1 here.
            ChargeRule chargeRule = new ChargeRule()
            {
                Uid = row.GetValue<long>("uid"),
                UserId = row.GetValue<long>("userId"),
                CustomerCategoryUid = row.GetValue<long>("newCustomerCategoryUid")
            };

            // The two amount fields are read with an explicit 0m argument, unlike the other
            // GetValue calls, which use only the type parameter.
            chargeRule.RequireAmount = row.GetValue("requireAmount", 0m);
            chargeRule.ChargeType = row.GetValue<int>("chargeType");
            chargeRule.ChargeShoppingCardRuleUid = row.GetValue<long>("chargeShoppingCardRuleUid");
            chargeRule.GiftAmount = row.GetValue("giftAmount", 0m);
            chargeRule.GiftType = row.GetValue<int>("giftType");
            chargeRule.GiftShoppingCardRuleUid = row.GetValue<long>("GiftShoppingCardRuleUid");
            // Kept nullable so that a rule with no expiry (or, below, no start date) stays null,
            // matching the IS NULL branches of the query filter.
            chargeRule.ExpiredDate = row.GetNullableValue<DateTime>("expiredDate");
            chargeRule.Enable = row.GetValue<int>("enable");
            chargeRule.RewardType = row.GetValue<int>("rewardType");
            chargeRule.RewardTimes = row.GetNullableValue<int>("rewardTimes");
            chargeRule.RuleUseTimesForOneCustomer = row.GetNullableValue<int>("ruleUseTimesForOneCustomer");
            chargeRule.GiftPoint = row.GetNullableValue<decimal>("giftPoint");
            chargeRule.GiftPassProductUid = row.GetValue<long>("giftPassProductUid");
            chargeRule.GiftCouponUid = row.GetNullableValue<long>("giftCouponUid");
            chargeRule.RuleName = row.GetValue<string>("ruleName");
            chargeRule.AllowCustomGiftValue = row.GetNullableValue<int>("allowCustomGiftValue");
            // The rate, rule type, start date, cron expression and pay-method fields are set only
            // by this mapper, not by dbReader.
            chargeRule.RequireAmountRate = row.GetNullableValue<decimal>("requireAmountRate");
            chargeRule.RuleType = row.GetNullableValue<int>("ruleType");
            chargeRule.GiftAmountRate = row.GetNullableValue<decimal>("giftAmountRate");
            chargeRule.GiftPointRate = row.GetNullableValue<decimal>("giftPointRate");
            chargeRule.StartDate = row.GetNullableValue<DateTime>("startDate");
            chargeRule.CronExpression = row.GetValue<string>("cronExpression");
            chargeRule.Paymethods = row.GetValue<string>("paymethods");
            chargeRule.usageLimitType = row.GetNullableValue<int>("usageLimitType");
            chargeRule.usageLimitDuration = row.GetNullableValue<int>("usageLimitDuration");
            chargeRule.usageLimitRequireAmount = row.GetNullableValue<decimal>("usageLimitRequireAmount");
            chargeRule.usageLimitGiftAmount = row.GetNullableValue<decimal>("usageLimitGiftAmount");
            return chargeRule;

        }
    }
}
