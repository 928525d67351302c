/*
 * Reads and writes custom payment methods in a local SQLite table through the shared DBHelper,
 * mapping each returned row to a CustomPaymethod with the shared dbReader method. The two list
 * queries return only rows whose enable is null or 1, and the recharge list also requires
 * useForRecharge to be 1. A per-cashier report joins payment methods to ticket payments and
 * tickets to total each method's takings in a time window. The insert and query methods catch any
 * exception, log it asynchronously and return what they hold at that point: false, a list with the
 * rows read so far, or an empty CustomPaymethod.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;




namespace PosTouch.DAL
{
    internal class CustomPaymethodService
    {


        /// <summary>
        /// Inserts one row with only these five columns, so other columns that dbReader reads back,
        /// such as useForRecharge or surcharge, are not set here. Returns true when at least one
        /// row is affected. Any exception is logged and leaves the result false.
        /// </summary>
        public static bool AddCustomPaymethod(CustomPaymethod customPaymethod)
        {
            bool result = false;
            string SQL_STMT = "INSERT INTO customPaymethod(uid, code, name, enable, datetime) VALUES(@UId, @Code, @Name, @Enable, @Datetime)";

            try
            {
                SQLiteParameter[] sqlParameters = new SQLiteParameter[] {
                    new SQLiteParameter("@UId",customPaymethod.UId),
                    new SQLiteParameter("@Code",customPaymethod.Code),
                    new SQLiteParameter("@Name",customPaymethod.Name),
                    new SQLiteParameter("@Enable",customPaymethod.Enable),
                    new SQLiteParameter("@Datetime",customPaymethod.Datetime) };
                result = DBHelper.ExecuteCommand(SQL_STMT, sqlParameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增会员优惠券时出错：" + ex.ToString());
            }
            return result;
        }
        public static List<CustomPaymethod> GetCustomPaymethodList()
        {
            List<CustomPaymethod> list = new List<CustomPaymethod>();
            // A null enable counts as enabled, so rows stored without that value still appear in
            // the list.
            string strSql = "SELECT * FROM customPaymethod WHERE (enable IS NULL OR enable == 1)";

            try
            {
                // If reading fails part way, the rows already added stay in the returned list,
                // because the catch only logs.
                using (DBThreadDataReader reader = DBHelper.GetReader(strSql))
                {
                    while (reader.Read())
                    {
                        list.Add(dbReader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取可用自定义支付方式时出错：" + ex.ToString());
            }
            return list;
        }

        public static List<CustomPaymethod> GetRechargeCustomPaymethodList()
        {
            List<CustomPaymethod> list = new List<CustomPaymethod>();
            // useForRecharge must be exactly 1, so a null there excludes the row, unlike a null
            // enable.
            string strSql = "SELECT * FROM customPaymethod WHERE useForRecharge = 1 AND (enable IS NULL OR enable == 1)";
      
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(strSql))
                {
                    while (reader.Read())
                    {
                        list.Add(dbReader(reader));
                    }
                }
            }
            catch (SQLiteException SqlEx)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取充值可用自定义支付方式时出错：" + SqlEx.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取充值可用自定义支付方式时出错(Ex)：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Returns one V_Item per payment method code used on this cashier's tickets in the window,
        /// with Key holding the method name and Value holding the signed total as text.
        /// </summary>
        public static List<V_Item> GetCustomPaymethodResultByCashierId(long cashierId, DateTime startTime, DateTime endTime)
        {
            List<V_Item> list = new List<V_Item>();
            // Payments on tickets with refund 1 or 3 count negatively. Tickets with reversed = 1
            // are excluded, and because NULL <> 1 is not true in SQL, tickets with a null reversed
            // are excluded as well. Both time bounds are inclusive. Example: for one code, a 50.00
            // payment on a normal ticket and a 20.00 payment on a ticket with refund = 1 give an
            // amount of 30.00. Grouping is by code, so two methods that share a name come back as
            // separate items.
            string strSql = "SELECT c.name, SUM(p.[amount] * (CASE WHEN(t.[refund] = 1 or t.[refund] = 3) THEN -1 ELSE 1 END)) AS amount FROM customPaymethod c INNER JOIN ticketPayment p on p.[payMethodCode] = c.[code] INNER JOIN ticket t ON p.[ticketUId] = t.[uid] WHERE t.[datetime] >= @StartTime AND t.[datetime] <= @EndTime AND t.[reversed] <> 1 AND t.[cashierId] = @CashierId GROUP BY c.[code]";
            try
            {
                SQLiteParameter[] sqlParameters = new SQLiteParameter[] { 
                    new SQLiteParameter("@CashierId",cashierId),
                    new SQLiteParameter("@StartTime", startTime), 
                    new SQLiteParameter("@EndTime",endTime) };

                using (DBThreadDataReader reader = DBHelper.GetReader(strSql, sqlParameters))
                {
                    // A NULL name or amount leaves that property at its V_Item default, and the
                    // item is still added.
                    V_Item item = null;
                    while (reader.Read())
                    {
                        item = new V_Item();
                        if (DBNull.Value != reader["name"])
                        {
                            item.Key = reader["name"].ToString();
                        }
                        if (DBNull.Value != reader["amount"])
                        {
                            item.Value = reader["amount"].ToString();
                        }
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银员的自定义收款统计结果时出错：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Returns the first matching row. When nothing matches or the query fails, it returns a
        /// new empty CustomPaymethod instead of null, so callers can't detect a miss with a null
        /// check.
        /// </summary>
        public static CustomPaymethod GetCustomPaymethodByCode(int code)
        {
            CustomPaymethod customPaymethod = new CustomPaymethod();
            string SQL_STMT = "SELECT * FROM customPaymethod WHERE code = @Code";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(SQL_STMT, new SQLiteParameter("@Code", code)))
                {
                    if (reader.Read())
                    {
                        customPaymethod = dbReader(reader);
                    }
                }
               
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据code获取自定义支付时出错：" + ex.ToString());
            }
            return customPaymethod;
        }



        /// <summary>
        /// Builds one CustomPaymethod from the reader's current row. Each column is copied only
        /// when it isn't DBNull, so NULL columns keep the object's defaults. The list and by-code
        /// queries use it, and it reads thirteen named columns, which their SELECT * rows supply. A
        /// stored value that Convert can't turn into the target type throws, and the calling
        /// method's catch logs it.
        /// </summary>
        public static CustomPaymethod dbReader(DBThreadDataReader reader)
        {
            CustomPaymethod customPaymethod = new CustomPaymethod();
            if (DBNull.Value != reader["uId"])
            {
                customPaymethod.UId = Convert.ToInt64(reader["uId"]);
            }
            if (DBNull.Value != reader["code"])
            {
                customPaymethod.Code = Convert.ToInt32(reader["code"]);
            }
            if (DBNull.Value != reader["datetime"])
            {
                customPaymethod.Datetime = Convert.ToDateTime(reader["datetime"]);
            }
            if (DBNull.Value != reader["enable"])
            {
                customPaymethod.Enable = Convert.ToInt32(reader["enable"]);
            }
            if (DBNull.Value != reader["name"])
            {
                customPaymethod.Name = Convert.ToString(reader["name"]);
            }
            if (DBNull.Value != reader["useForRecharge"])
            {
                customPaymethod.UseForRecharge = Convert.ToInt32(reader["useForRecharge"]);
            }
            if (DBNull.Value != reader["surcharge"])
            {
                 customPaymethod.Surcharge =  Convert.ToDecimal(reader["surcharge"]);
            }
            if (DBNull.Value != reader["orderNum"])
            {
                 customPaymethod.OrderNum =  Convert.ToInt32(reader["orderNum"]);
            }
            if (DBNull.Value != reader["useBuyNewPassproduct"])
            {
                 customPaymethod.useBuyNewPassproduct =  Convert.ToInt32(reader["useBuyNewPassproduct"]);
            }
            if (DBNull.Value != reader["useBuyShoppingcard"])
            {
                 customPaymethod.useBuyShoppingcard =  Convert.ToInt32(reader["useBuyShoppingcard"]);
            }
            if (DBNull.Value != reader["useBuyPrepaidcard"])
            {
                 customPaymethod.useBuyPrepaidcard =  Convert.ToInt32(reader["useBuyPrepaidcard"]);
            }
            if (DBNull.Value != reader["useBuyPrivilegecard"])
            {
                 customPaymethod.useBuyPrivilegecard =  Convert.ToInt32(reader["useBuyPrivilegecard"]);
            }
            if (DBNull.Value != reader["useBuyGiftpackage"])
            {
                customPaymethod.useBuyGiftpackage =  Convert.ToInt32(reader["useBuyGiftpackage"]);
            }
            return customPaymethod;

        }
    }
}
