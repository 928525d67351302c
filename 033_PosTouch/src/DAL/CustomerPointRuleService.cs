/*
 * Stores and loads customer point rules in the CustomerPointRule SQLite table through DBHelper,
 * using uid as the key for lookup, update and delete. Single inserts and updates each send one
 * parameterized statement. The list insert collects one statement and one parameter array per uid
 * into two dictionaries and passes both to DBHelper.ExecTSQL together. Reads go through the
 * private dbReader, which copies each non-null column onto a new CustomerPointRule. Each public
 * method catches and logs any exception and then returns false, a partial list, or null.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PosTouch.DAL
{
	internal class CustomerPointRuleService
	{
        /// <summary>
        /// 新增会员积分规则
        /// </summary>
        /// <param name="customerPointRule"></param>
        /// <returns></returns>
        internal static bool AddCustomerPointRule(CustomerPointRule customerPointRule )
        {

            bool result = false;
            // The thirteen columns here match the thirteen parameters below one for one. The same
            // column list is repeated in the batch insert and in the update, so adding a column
            // means changing all three statements, their parameter arrays, and dbReader.
            string strSql = "INSERT INTO CustomerPointRule (uid, userId, amountExchangePoint, amountToExchange, enablePointExchange, enablePointReward, pointExchangeAmount, pointExchangeOneProduct, pointExchangeType, pointRewardRequiredAmount, pointRewardType, barcodeProductPoint, shortfallExchangeable)VALUES (@uid, @userId, @amountExchangePoint, @amountToExchange, @enablePointExchange, @enablePointReward, @pointExchangeAmount, @pointExchangeOneProduct, @pointExchangeType, @pointRewardRequiredAmount, @pointRewardType, @barcodeProductPoint, @shortfallExchangeable)";
            try
            {
                SQLiteParameter[] sqlParameters = new SQLiteParameter[] 
                { 
                    new SQLiteParameter("@uid", customerPointRule.uid),
                    new SQLiteParameter("@userId", customerPointRule.userId),
                    new SQLiteParameter("@amountExchangePoint", customerPointRule .amountExchangePoint),
                    new SQLiteParameter("@amountToExchange", customerPointRule.amountToExchange),
                    new SQLiteParameter("@enablePointExchange", customerPointRule.enablePointExchange),
                    new SQLiteParameter("@enablePointReward", customerPointRule.enablePointReward),
                    new SQLiteParameter("@pointExchangeAmount", customerPointRule.pointExchangeAmount),
                    new SQLiteParameter("@pointExchangeOneProduct", customerPointRule.pointExchangeOneProduct),
                    new SQLiteParameter("@pointExchangeType", customerPointRule .pointExchangeType),
                    new SQLiteParameter("@pointRewardRequiredAmount", customerPointRule.pointRewardRequiredAmount),
                    new SQLiteParameter("@pointRewardType", customerPointRule.pointRewardType),
                    new SQLiteParameter("@barcodeProductPoint", customerPointRule.barcodeProductPoint),
                    new SQLiteParameter("@shortfallExchangeable", customerPointRule.shortfallExchangeable)
                 };

                // True only when at least one row was inserted. Any exception is logged, and the
                // method then returns false.
                result = DBHelper.ExecuteCommand(strSql, sqlParameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增会员积分规则失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 新增会员积分规则
        /// </summary>
        /// <param name="CustomerPointRuleList"></param>
        /// <returns></returns>
        internal static bool AddCustomerPointRuleList(List<CustomerPointRule> CustomerPointRuleList)
        {

            bool result = false;
            string strSql = "INSERT INTO CustomerPointRule (uid, userId, amountExchangePoint, amountToExchange, enablePointExchange, enablePointReward, pointExchangeAmount, pointExchangeOneProduct, pointExchangeType, pointRewardRequiredAmount, pointRewardType, barcodeProductPoint, shortfallExchangeable)VALUES (@uid, @userId, @amountExchangePoint, @amountToExchange, @enablePointExchange, @enablePointReward, @pointExchangeAmount, @pointExchangeOneProduct, @pointExchangeType, @pointRewardRequiredAmount, @pointRewardType, @barcodeProductPoint, @shortfallExchangeable)";

            // Both dictionaries are keyed by rule uid. Each uid maps to the shared insert text in
            // one dictionary and to its own parameter array in the other, and DBHelper.ExecTSQL
            // receives the two as a pair.
            Dictionary<long, string> dicSql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> dicParameters = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long key = 0;
                foreach (CustomerPointRule customerPointRule in CustomerPointRuleList)
                {
                    // Because of the ContainsKey checks, only the first rule with a given uid is
                    // kept in both dictionaries, and later duplicates are dropped without any log
                    // entry. Example: rules with uids 7, 9, 7 produce two entries, and the second
                    // rule with uid 7 is never written.
                    key =  customerPointRule.uid;
                   
                    if (!dicSql.ContainsKey(key))
                    {
                        dicSql.Add(key, strSql);
                    }

                    // A fresh array is built for each rule, so no parameter objects are shared
                    // between entries. @uid takes key, which equals this rule's uid.
                    SQLiteParameter[] sqlParameters = new SQLiteParameter[] 
                    { 
                        new SQLiteParameter("@uid", key), 
                        new SQLiteParameter("@userId", customerPointRule.userId),
                        new SQLiteParameter("@amountExchangePoint", customerPointRule .amountExchangePoint),
                        new SQLiteParameter("@amountToExchange", customerPointRule.amountToExchange),
                        new SQLiteParameter("@enablePointExchange", customerPointRule.enablePointExchange),
                        new SQLiteParameter("@enablePointReward", customerPointRule.enablePointReward),
                        new SQLiteParameter("@pointExchangeAmount", customerPointRule.pointExchangeAmount),
                        new SQLiteParameter("@pointExchangeOneProduct", customerPointRule.pointExchangeOneProduct),
                        new SQLiteParameter("@pointExchangeType", customerPointRule .pointExchangeType),
                        new SQLiteParameter("@pointRewardRequiredAmount", customerPointRule.pointRewardRequiredAmount),
                        new SQLiteParameter("@pointRewardType", customerPointRule.pointRewardType),
                        new SQLiteParameter("@barcodeProductPoint", customerPointRule.barcodeProductPoint),
                        new SQLiteParameter("@shortfallExchangeable", customerPointRule.shortfallExchangeable)
                    };

                    if (!dicParameters.ContainsKey(key))
                    {
                        dicParameters.Add(key, sqlParameters);
                    }

                }

                // The method's result is whatever ExecTSQL reports. The method itself only turns
                // exceptions into false.
                result = DBHelper.ExecTSQL(dicSql, dicParameters);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("批量新增会员积分规则失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 根据uid删除会员积分规则
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static bool DeleteCustomerPointExchangeProductByUId(long uid)
        {
            bool result = false;
            // Deletes by uid. The method returns false both when no row had that uid and when an
            // error is logged.
            string SQL_STMT = "DELETE FROM CustomerPointRule WHERE uid = @uid";
            try
            {
                SQLiteParameter[] sqlParameters = new SQLiteParameter[] { new SQLiteParameter("@uid", uid) };
                result = DBHelper.ExecuteCommand(SQL_STMT, sqlParameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除会员积分规则失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 修改会员积分规则
        /// </summary>
        /// <param name="customerPointRule"></param>
        public static bool ModifyCustomerPointExchangeProduct(CustomerPointRule customerPointRule)
        {
            bool result = false;
            // uid is both set and matched, so the key never changes. If no row has the rule's uid,
            // nothing is updated, the method returns false, and no row is inserted.
            string strSql = "UPDATE CustomerPointRule SET uid=@uid, userId=@userId, amountExchangePoint=@amountExchangePoint, amountToExchange=@amountToExchange, enablePointExchange=@enablePointExchange, enablePointReward=@enablePointReward, pointExchangeAmount=@pointExchangeAmount, pointExchangeOneProduct=@pointExchangeOneProduct, pointExchangeType=@pointExchangeType, pointRewardRequiredAmount=@pointRewardRequiredAmount, pointRewardType=@pointRewardType, barcodeProductPoint=@barcodeProductPoint, shortfallExchangeable = @shortfallExchangeable WHERE uid = @uid";
            try
            {
                SQLiteParameter[] sqlParameters = new SQLiteParameter[] 
                { 
                    new SQLiteParameter("@uid", customerPointRule.uid),
                    new SQLiteParameter("@userId", customerPointRule.userId),
                    new SQLiteParameter("@amountExchangePoint", customerPointRule .amountExchangePoint),
                    new SQLiteParameter("@amountToExchange", customerPointRule.amountToExchange),
                    new SQLiteParameter("@enablePointExchange", customerPointRule.enablePointExchange),
                    new SQLiteParameter("@enablePointReward", customerPointRule.enablePointReward),
                    new SQLiteParameter("@pointExchangeAmount", customerPointRule.pointExchangeAmount),
                    new SQLiteParameter("@pointExchangeOneProduct", customerPointRule.pointExchangeOneProduct),
                    new SQLiteParameter("@pointExchangeType", customerPointRule .pointExchangeType),
                    new SQLiteParameter("@pointRewardRequiredAmount", customerPointRule.pointRewardRequiredAmount),
                    new SQLiteParameter("@pointRewardType", customerPointRule.pointRewardType),
                    new SQLiteParameter("@barcodeProductPoint", customerPointRule.barcodeProductPoint),
                    new SQLiteParameter("@shortfallExchangeable", customerPointRule.shortfallExchangeable)
                };
                result = DBHelper.ExecuteCommand(strSql, sqlParameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("修改积分兑换商品失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取所有店铺积分制度
        /// </summary>
        internal static List<CustomerPointRule> GetAllCustomerPointRules()
        {

            // No filter or ORDER BY is used, so rows come back in whatever order SQLite returns.
            string strSql = "SELECT * FROM CustomerPointRule";

            List<CustomerPointRule> pointExchangeProductList = new List<CustomerPointRule>();

            try
            {
                // A failure part way through leaves the rules read so far in the returned list.
                using (PeltaLin.Domain.Objects.DBThreadDataReader reader = DBHelper.GetReader(strSql))
                {
                    while (reader.Read())
                    {
                        pointExchangeProductList.Add(dbReader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取所有店铺的积分制度失败：" + ex.ToString());
            }
            return pointExchangeProductList;
        }

        /// <summary>
        /// 根据uid查询会员积分规则
        /// </summary>
        /// <param name="uid"></param>
        internal static CustomerPointRule GetCustomerPointRuleByUId(long uid)
        {
            // There are three outcomes: a filled rule when a row is found, an empty
            // CustomerPointRule when no row matches, and null only when the query throws. A null
            // check therefore catches only the error case.
            CustomerPointRule customerPointRule  = null;
            string strSql = "SELECT * FROM CustomerPointRule WHERE uid = @uid";
            try
            {
                using (PeltaLin.Domain.Objects.DBThreadDataReader reader = DBHelper.GetReader(strSql,new SQLiteParameter("@uid",uid)))
                {
                    // If several rows share the uid, only the first one read is used.
                    if (reader.Read())
                    {
                        customerPointRule = dbReader(reader);
                    }
                    else
                        customerPointRule = new CustomerPointRule();

                    
                }
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据uid查询积分兑换商品失败：" + ex.ToString());
            }
            return customerPointRule;
        }

        /// <summary>
        /// Maps the reader's current row, null-checking every column so that a NULL leaves the
        /// default value. Amount and point values convert to decimal, flags and types to int, and
        /// uid and userId to long. A value that Convert can't turn into its target type throws, and
        /// the calling method logs it.
        /// </summary>
        private static CustomerPointRule dbReader(PeltaLin.Domain.Objects.DBThreadDataReader reader)
        {
            CustomerPointRule customerPointRule = new CustomerPointRule();;
            if (DBNull.Value != reader["amountExchangePoint"])
            {
                customerPointRule.amountExchangePoint = Convert.ToDecimal(reader["amountExchangePoint"]);
            }

            if (DBNull.Value != reader["amountToExchange"])
            {
                customerPointRule.amountToExchange = Convert.ToDecimal(reader["amountToExchange"]);
            }

            if (DBNull.Value != reader["enablePointExchange"])
            {
               customerPointRule.enablePointExchange = Convert.ToInt32(reader["enablePointExchange"]);
            }
            if (DBNull.Value != reader["enablePointReward"])
            {
                customerPointRule.enablePointReward = Convert.ToInt32(reader["enablePointReward"]);
            }
            if (DBNull.Value != reader["pointExchangeAmount"])
            {
                customerPointRule.pointExchangeAmount = Convert.ToDecimal(reader["pointExchangeAmount"]);
            }
            if (DBNull.Value != reader["pointExchangeOneProduct"])
            {
                customerPointRule.pointExchangeOneProduct = Convert.ToDecimal(reader["pointExchangeOneProduct"]);
            }
            if (DBNull.Value != reader["pointExchangeType"])
            {
                customerPointRule.pointExchangeType = Convert.ToInt32(reader["pointExchangeType"]);
            }
            if (DBNull.Value != reader["pointRewardRequiredAmount"])
            {
                customerPointRule.pointRewardRequiredAmount  = Convert.ToDecimal(reader["pointRewardRequiredAmount"]);
            }
            if (DBNull.Value != reader["pointRewardType"])
            {
                 customerPointRule.pointRewardType  = Convert.ToInt32(reader["pointRewardType"]);
            }
            if (DBNull.Value != reader["barcodeProductPoint"])
            {
                customerPointRule.barcodeProductPoint  = Convert.ToInt32(reader["barcodeProductPoint"]);
            }
            if (DBNull.Value != reader["uid"])
            {
                 customerPointRule.uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["userId"])
            {
                 customerPointRule.userId = Convert.ToInt64(reader["userId"]);
            }
            if (DBNull.Value != reader["shortfallExchangeable"])
            {
                customerPointRule.shortfallExchangeable =Convert.ToInt32(reader["shortfallExchangeable"]);
            }
            return customerPointRule;
        }
	}
}
