/*
 * Reads the payMethodSwitch table to decide which payment methods are offered. A NULL enable
 * column counts as switched on in every filter. LIKE patterns on the dot-separated method names
 * treat names with at least two dots apart from simpler ones, and the display lists leave out
 * names ending in .webpay or .miniapp after two dots. Each method logs and swallows only
 * SQLiteException and returns whatever it had read by then. Other exceptions, such as a failed
 * Convert.ToInt32, reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    internal class PayMethodSwitchService
    {
        /// <summary>
        /// 获取开启的支付方式
        /// </summary>
        /// <returns></returns>
        public static List<int> GetPayMethodSwitchByOn()
        {
            List<int> payMethodCodeList = new List<int>();
            // NOT LIKE '%.%.%' keeps only names with fewer than two dots: "a.b" is returned but
            // "a.b.c" is not. Only the codes are returned.
            string sql = "SELECT payMethodCode FROM payMethodSwitch WHERE (enable IS NULL OR enable == 1) AND payMethod NOT LIKE '%.%.%'";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        payMethodCodeList.Add(Convert.ToInt32(reader["payMethodCode"]));
                    }
                }
            }
            catch (SQLiteException ex)
            {
                //记录异常
                LoggerFactory.GetLogger().ErrorAsync("获取开启的支付方式时出错：" + ex.ToString());
            }
            return payMethodCodeList;
        }

        /// <summary>
        ///  获取开启的支付方式
        /// </summary>
        /// <param name="enable">enable 为ture时则是获取开启及没有的支付方式 false则是获取关掉的</param>
        /// <returns></returns>
        public static List<PayMethodSwitch> GetPayMethodSwitchs(bool enable = true)
        {
            List<PayMethodSwitch> payMethodSwitchs = new List<PayMethodSwitch>();
            string sql = "SELECT payMethod,payMethodCode,showName FROM payMethodSwitch WHERE payMethod not like '%.%.webpay' and payMethod not like '%.%.miniapp'  ";
            // The two branches split the rows. enable NULL or 1 counts as on, while enable != 1 is
            // not true for NULL in SQL, so rows with no enable value appear only in the enabled
            // list.
            if (enable)
            {
                sql += " and (enable IS NULL OR enable == 1) ";
            }
            else
            {
                sql += " and enable != 1";
            }
            try
            {
                PayMethodSwitch payMethodSwitch = null;
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        payMethodSwitch = new PayMethodSwitch();
                        payMethodSwitch.PayMethod = reader["payMethod"].ToString();
                        payMethodSwitch.PayMethodCode = Convert.ToInt32(reader["payMethodCode"]);
                        // The null-conditional guards only against a null reference. A database
                        // NULL arrives as DBNull, whose ToString gives an empty string.
                        payMethodSwitch.ShowName = reader["showName"]?.ToString();
                        payMethodSwitchs.Add(payMethodSwitch);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                //记录异常
                LoggerFactory.GetLogger().ErrorAsync("获取开启的(新)支付方式时出错：" + ex.ToString());
            }
            return payMethodSwitchs;
        }

        /// <summary>
        /// 获取的支付方式
        /// </summary>
        /// <returns></returns>
        public static List<PayMethodSwitch> GetPayMethodSwitchForNew()
        {
            List<PayMethodSwitch> payMethodSwitchs = new List<PayMethodSwitch>();

            // Returns enabled names with at least two dots, the counterpart of
            // GetPayMethodSwitchByOn. For example, "a.b.c" is returned here, while "a.b.webpay"
            // and "a.b.miniapp" are excluded.
            string sql = "SELECT payMethod,payMethodCode,showName FROM payMethodSwitch WHERE (enable IS NULL OR enable == 1) AND payMethod LIKE '%.%.%' and payMethod not like '%.%.webpay' and payMethod not like '%.%.miniapp' ";
            try
            {
                PayMethodSwitch payMethodSwitch = null;
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        payMethodSwitch = new PayMethodSwitch();
                        payMethodSwitch.PayMethod = reader["payMethod"].ToString();
                        payMethodSwitch.PayMethodCode = Convert.ToInt32(reader["payMethodCode"]);
                        payMethodSwitch.ShowName = reader["showName"]?.ToString();
                        payMethodSwitchs.Add(payMethodSwitch);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                //记录异常
                LoggerFactory.GetLogger().ErrorAsync("获取开启的(新)支付方式时出错：" + ex.ToString());
            }
            return payMethodSwitchs;
        }

        /// <summary>
        /// 获取的支付方式
        /// </summary>
        /// <returns></returns>
        public static List<PayMethodSwitch> GetAllPayMethodSwitch()
        {
            List<PayMethodSwitch> payMethodSwitchs = new List<PayMethodSwitch>();

            // Applies no filter at all, so disabled methods and the .webpay and .miniapp names are
            // included. ShowName is not read and stays at its default.
            string sql = "SELECT payMethod,payMethodCode FROM payMethodSwitch ";
            try
            {
                PayMethodSwitch payMethodSwitch = null;
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        payMethodSwitch = new PayMethodSwitch();
                        payMethodSwitch.PayMethod = reader["payMethod"].ToString();
                        payMethodSwitch.PayMethodCode = Convert.ToInt32(reader["payMethodCode"]);
                        payMethodSwitchs.Add(payMethodSwitch);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                //记录异常
                LoggerFactory.GetLogger().ErrorAsync("获取开启的(新)支付方式时出错：" + ex.ToString());
            }
            return payMethodSwitchs;
        }

        /// <summary>
        /// Returns null when no row has the code or when a SQLite error is logged. If several rows
        /// share the code, only the first one read is used. ShowName is not filled.
        /// </summary>
        public static PayMethodSwitch GetPayMethodSwitchByPayMethodCode(int payMethodCode)
        {
            PayMethodSwitch payMethodSwitch = null;
            string sql = "SELECT payMethod,payMethodCode FROM payMethodSwitch WHERE payMethodCode = @payMethodCode";
            try
            {
                SQLiteParameter[] sqlParameters ={
                                   new SQLiteParameter("@payMethodCode", payMethodCode)};
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, sqlParameters))
                {
                    if (reader.Read())
                    {
                        payMethodSwitch = new PayMethodSwitch();
                        payMethodSwitch.PayMethod = reader["payMethod"].ToString();
                        payMethodSwitch.PayMethodCode = Convert.ToInt32(reader["payMethodCode"]);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                //记录异常
                LoggerFactory.GetLogger().ErrorAsync("根据payMethodCode获取支付方式时出错：" + ex.ToString());
            }
            return payMethodSwitch;
        }
    }
}
