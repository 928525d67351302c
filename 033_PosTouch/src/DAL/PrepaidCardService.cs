/*
 * Reads prepaid card rules from the local SQLite database through DBHelper. One method only checks
 * whether any rule row exists. The other maps a single rule row, found by uid, onto a
 * PrepaidCardRule, copying each column that is not NULL and leaving the rest at their defaults.
 * HasColumn lets that mapping work with a table that lacks the editCardAmount column.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Data.Common;
using System.Data;

namespace PosTouch.DAL
{
    internal class PrepaidCardService
    {
        /// <summary>
        /// 是否存在充值卡规则
        /// </summary>
        /// <returns></returns>
        public bool IsExistsPrepaidCardRule()
        {
            // The query yields 1 when the table has at least one row and no row otherwise, so the
            // result is true only when some rule exists.
            return DBHelper.GetScalar("SELECT 1 FROM prepaidCardRule limit 1") == 1;
        }

        public PrepaidCardRule GetPrepaidCardRuleByUId(long ruleUId)
        {
            // The rule is created before the query, so the method never returns null. With no
            // matching uid the caller gets an empty rule whose uid stays at its default. If
            // several rows matched, the values of the last row read would win.
            PrepaidCardRule prepaidCardRule = new PrepaidCardRule();
            using (var cmd = DBHelper.GetReader("SELECT * FROM prepaidCardRule WHERE uid = @ruleUid", new SQLiteParameter("@ruleUid", ruleUId)))
            {
                while (cmd.Read())
                {
                    prepaidCardRule.uid = Convert.ToInt64(cmd["uid"]);
                    if (System.DBNull.Value != cmd["beginDateTime"])
                    {
                        prepaidCardRule.beginDateTime = Convert.ToDateTime(cmd["beginDateTime"]);
                    }
                    if (System.DBNull.Value != cmd["cardAmount"])
                    {
                        prepaidCardRule.cardAmount = Convert.ToDecimal(cmd["cardAmount"]);
                    }
                    // The column is checked first, so a database without editCardAmount skips this
                    // property instead of looking up a column that does not exist.
                    if (HasColumn(cmd, "editCardAmount") && System.DBNull.Value != cmd["editCardAmount"])
                    {
                        prepaidCardRule.editCardAmount = Convert.ToInt32(cmd["editCardAmount"]);
                    }
                    if (System.DBNull.Value != cmd["depositAmount"])
                    {
                        prepaidCardRule.depositAmount = Convert.ToDecimal(cmd["depositAmount"]);
                    }
                    if (System.DBNull.Value != cmd["enable"])
                    {
                        prepaidCardRule.enable = Convert.ToInt32(cmd["enable"]);
                    }
                    if (System.DBNull.Value != cmd["endDateTime"])
                    {
                        prepaidCardRule.endDateTime = Convert.ToDateTime(cmd["endDateTime"]);
                    }
                    if (System.DBNull.Value != cmd["name"])
                    {
                        prepaidCardRule.name = Convert.ToString(cmd["name"]);
                    }
                    if (System.DBNull.Value != cmd["sellPrice"])
                    {
                        prepaidCardRule.sellPrice = Convert.ToDecimal(cmd["sellPrice"]);
                    }
                    if (System.DBNull.Value != cmd["sellInRShop"])
                    {
                        prepaidCardRule.sellInRShop = Convert.ToInt32(cmd["sellInRShop"]);
                    }
                    if (HasColumn(cmd, "editCardAmount") && System.DBNull.Value != cmd["editCardAmount"])
                    {
                        prepaidCardRule.editCardAmount = Convert.ToInt32(cmd["editCardAmount"]);
                    }
                    if (System.DBNull.Value != cmd["posPayCheckPwd"])
                    {
                        prepaidCardRule.posPayCheckPwd = Convert.ToInt32(cmd["posPayCheckPwd"]);
                    }
                    if (System.DBNull.Value != cmd["enjoyCustomerDiscount"])
                    {
                        // Stored as a number: only 1 maps to true, any other non-NULL value maps
                        // to false, and NULL leaves the property unset.
                        prepaidCardRule.enjoyCustomerDiscount = Convert.ToInt16(cmd["enjoyCustomerDiscount"]) == 1 ? true : false;
                    }
                }
            }
            return prepaidCardRule;
        }

        private bool HasColumn(IDataRecord reader, string columnName)
        {
            // GetOrdinal throws IndexOutOfRangeException for an unknown column name, and the catch
            // turns that into false; any other exception still propagates to the caller.
            try
            {
                return reader.GetOrdinal(columnName) >= 0;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }
    }
}
