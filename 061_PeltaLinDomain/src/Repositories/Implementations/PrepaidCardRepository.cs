/*
 * Reads prepaid-card rules and their product-selection items from a SQLite database. Each method
 * opens a connection in a using block and runs one SELECT into a DataTable. The connection is
 * disposed before the rows are mapped to domain objects. No exception leaves these methods: on
 * failure they log it and return a fallback value (false, an empty PrepaidCardRule, or an empty
 * array). HasRule takes its connection from DBThreadConnection.GetThreadConnection, while the
 * other methods get theirs from DBConnectionFactory.Create.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 预付卡仓储类
    /// </summary>
    public class PrepaidCardRepository: IPrepaidCardRepository
    {
        public bool HasRule()
        {
            // Only whether any row exists matters, so "limit 1" stops the scan at the first rule.
            string sql = @"SELECT 1 FROM prepaidCardRule limit 1";
            try
            {
                DataTable dt;
                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    dt = connection.GetDataTable(sql);
                }
                // The DataTable was filled before the connection was disposed, so its rows can
                // still be counted here.
                return dt.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在预付卡规则失败（Exception）：" + ex.ToString());
            }
            // Reached only after a caught exception, so a database failure reads the same as "no
            // rule exists".
            return false;
        }

        /// <summary>
        /// 根据预付卡规则uid获取预付卡规则
        /// </summary>
        /// <param name="ruleUId">预付卡规则uid</param>
        /// <returns>预付卡规则</returns>
        public PrepaidCardRule GetPrepaidCardRuleByUId(long ruleUId)
        {
            // Returned only from the catch path: an empty rule object, whereas a query that
            // matches nothing returns null from FirstOrDefault below.
            var result = new PrepaidCardRule();
            var sql = @"SELECT * FROM prepaidCardRule WHERE uid = @ruleUId";

            try
            {
                DataTable dt;
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    dt = connection.GetDataTable(sql, new SQLiteParameter("@ruleUId", ruleUId));
                }
                // The first matching row becomes the rule; if no row has this uid, the result is
                // null.
                return dt.ToObjects<PrepaidCardRule>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据预付卡规则uid获取预付卡规则失败（Exception）：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据预付卡规则uid获取预付卡商品选择规则对象
        /// </summary>
        /// <param name="ruleUid"></param>
        /// <returns></returns>
        public IEnumerable<PrepaidCardProductSelectionRuleItem> GetProductSelectionRuleItems(long ruleUid)
        {
            var sql = @"SELECT * FROM PrepaidCardProductSelectionRuleItem WHERE ruleUid = @ruleUId";
            try
            {
                DataTable dt;
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    dt = connection.GetDataTable(sql, new SQLiteParameter("@ruleUId", ruleUid));
                }
                // Each row is built through PrepaidCardProductSelectionRuleItem.Create, not by a
                // column-to-property mapping.
                return dt.ToObjects<PrepaidCardProductSelectionRuleItem>(row => PrepaidCardProductSelectionRuleItem.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据预付卡规则uid获取预付卡规则失败（Exception）：" + ex.ToString());
            }
            return new PrepaidCardProductSelectionRuleItem[0];
        }

        /// <summary>
        /// Loads the selection items for several rules in one query; the ids fill the "in" list of
        /// the SQL.
        /// </summary>
        public IEnumerable<PrepaidCardProductSelectionRuleItem> GetProductSelectionRuleItemsByRuleUids(params long[] ruleUids)
        {
            var sql = @"SELECT * FROM PrepaidCardProductSelectionRuleItem WHERE ruleUid in({0})";
            try
            {
                DataTable dt;
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    // The ids are joined with commas and written into the SQL text rather than
                    // bound as parameters; for example, ruleUids {3, 7} gives "ruleUid in(3,7)".
                    dt = connection.GetDataTable(String.Format(sql,String.Join(",", ruleUids)));
                }
                return dt.ToObjects<PrepaidCardProductSelectionRuleItem>(row => PrepaidCardProductSelectionRuleItem.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据预付卡规则uid获取预付卡规则失败（Exception）：" + ex.ToString());
            }
            // The error fallback is an empty array, so callers can enumerate the result without a
            // null check.
            return new PrepaidCardProductSelectionRuleItem[0];
        }
    }
}
