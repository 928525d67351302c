/*
 * Reads and writes rows of the promotionCoupon SQLite table as PromotionCoupon objects, with every
 * SQL statement parameterized and run through DBHelper. Single-row writes go through
 * DBHelper.ExecuteCommand and count as successful when at least one row is affected. Batch writes
 * build two dictionaries keyed by coupon uid, one holding the SQL text and one its parameters, and
 * pass both to DBHelper.ExecTSQL. A coupon is removed either by a physical DELETE or by setting
 * enable to -1, which the list and existence queries skip because they accept only enable NULL or
 * 1. Each row-returning query maps rows through the private dbReader. Handling differs by method:
 * most log and rethrow, the quantity and enable setters and the two list queries have no handler,
 * and the two IsExist checks return false on a SQLite error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no state and every member is static, so callers use it without creating an instance.
    /// </summary>
    internal class PromotionCouponService
    {
        /// <summary>
        /// 新增优惠券
        /// </summary>
        /// <param name="promotionCoupon"></param>
        /// <returns></returns>
        internal static bool AddPromotionCoupon(PromotionCoupon promotionCoupon)
        {
            bool Result = false;
            // The column list and placeholder names must stay in step with the parameter array
            // below and with the identical statement in AddPromotionCouponList; adding a column
            // means adding a matching SQLiteParameter in both places.
            string TSQL = "INSERT INTO promotionCoupon (uid, enable, name, startDate, endDate, avaliableBeginTime, avaliableEndTime, description, avaliableQuantity, printingRequireCustomer, printingRequireAmount, requiredAmount, codeLength, couponTemplate)" +
                          "VALUES (@uid, @enable, @name, @startDate, @endDate, @avaliableBeginTime, @avaliableEndTime, @description, @avaliableQuantity, @printingRequireCustomer, @printingRequireAmount, @requiredAmount, @codeLength, @couponTemplate)";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] 
                                    { 
                                        new SQLiteParameter("@uid", promotionCoupon.Uid), new SQLiteParameter("@enable", promotionCoupon.Enable),
                                        new SQLiteParameter("@name", promotionCoupon.Name), new SQLiteParameter("@startDate", promotionCoupon.StartDate),
                                        new SQLiteParameter("@endDate", promotionCoupon.EndDate), new SQLiteParameter("@avaliableBeginTime", promotionCoupon.AvaliableBeginTime),
                                        new SQLiteParameter("@avaliableEndTime", promotionCoupon.AvaliableEndTime), new SQLiteParameter("@description", promotionCoupon.Description),
                                        new SQLiteParameter("@avaliableQuantity", promotionCoupon.AvaliableQuantity), new SQLiteParameter("@printingRequireCustomer", promotionCoupon.PrintingRequireCustomer),
                                        new SQLiteParameter("@printingRequireAmount", promotionCoupon.PrintingRequireAmount), new SQLiteParameter("@requiredAmount", promotionCoupon.RequiredAmount),
                                        new SQLiteParameter("@codeLength", promotionCoupon.CodeLength), new SQLiteParameter("@couponTemplate", promotionCoupon.CouponTemplate)
                                    };
                // True when at least one row was inserted; a constraint or other database error
                // surfaces as an exception and goes to the handler below.
                Result = DBHelper.ExecuteCommand(TSQL, parameters) > 0;
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, is logged before the exception is
                // passed back, so callers still see the failure.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// 批量新增优惠券
        /// </summary>
        /// <param name="promotionCouponList"></param>
        /// <returns></returns>
        internal static bool AddPromotionCouponList(List<PromotionCoupon> promotionCouponList)
        {
            bool Result = false;            
            string TSQL = "INSERT INTO promotionCoupon (uid, enable, name, startDate, endDate, avaliableBeginTime, avaliableEndTime, description, avaliableQuantity, printingRequireCustomer, printingRequireAmount, requiredAmount, codeLength, couponTemplate)" +
                          "VALUES (@uid, @enable, @name, @startDate, @endDate, @avaliableBeginTime, @avaliableEndTime, @description, @avaliableQuantity, @printingRequireCustomer, @printingRequireAmount, @requiredAmount, @codeLength, @couponTemplate)";

            // Both dictionaries are keyed by coupon Uid, so each coupon becomes one entry whose
            // SQL text is the shared INSERT and whose parameters are its own array.
            Dictionary<long, string> DicTSQLnew = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> DicParameters = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long uId = 0;
                foreach (PromotionCoupon promotionCoupon in promotionCouponList)
                {
                    uId = promotionCoupon.Uid;
                    // Only the first coupon for a given Uid is kept: with Uids 5, 7, 5 the
                    // dictionaries end with two entries and the second coupon 5 is never inserted.
                    if (!DicTSQLnew.ContainsKey(uId))
                    {
                        DicTSQLnew.Add(uId, TSQL);
                    }

                    SQLiteParameter[] parameters = new SQLiteParameter[] 
                        { 
                            new SQLiteParameter("@uid", promotionCoupon.Uid), new SQLiteParameter("@enable", promotionCoupon.Enable),
                            new SQLiteParameter("@name", promotionCoupon.Name), new SQLiteParameter("@startDate", promotionCoupon.StartDate),
                            new SQLiteParameter("@endDate", promotionCoupon.EndDate), new SQLiteParameter("@avaliableBeginTime", promotionCoupon.AvaliableBeginTime), 
                            new SQLiteParameter("@avaliableEndTime", promotionCoupon.AvaliableEndTime), new SQLiteParameter("@description", promotionCoupon.Description),
                            new SQLiteParameter("@avaliableQuantity", promotionCoupon.AvaliableQuantity), new SQLiteParameter("@printingRequireCustomer", promotionCoupon.PrintingRequireCustomer),
                            new SQLiteParameter("@printingRequireAmount", promotionCoupon.PrintingRequireAmount), new SQLiteParameter("@requiredAmount", promotionCoupon.RequiredAmount),
                            new SQLiteParameter("@codeLength", promotionCoupon.CodeLength), new SQLiteParameter("@couponTemplate", promotionCoupon.CouponTemplate)
                        };
                    // Guarded the same way as the SQL dictionary so both keep identical key sets,
                    // since ExecTSQL receives them as a pair.
                    if (!DicParameters.ContainsKey(uId))
                    {
                        DicParameters.Add(uId, parameters);
                    }
                }
                // The boolean from DBHelper.ExecTSQL becomes the result; for an empty list both
                // dictionaries are empty and the result is whatever ExecTSQL returns for no
                // statements.
                Result = DBHelper.ExecTSQL<long>(DicTSQLnew, DicParameters);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// 根据uid删除优惠券
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static bool DeletePromotionCouponByUid(long uid)
        {
            bool Result = false;
            // Physical removal, unlike LogicDeletePromotionCouponForBatch, which keeps the row and
            // marks it with enable -1.
            string TSQL = "DELETE from promotionCoupon WHERE Uid = @Uid";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@uid", uid) };
                // False when no row has that uid.
                Result = DBHelper.ExecuteCommand(TSQL, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// 批量逻辑删除优惠券
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        internal static bool LogicDeletePromotionCouponForBatch(List<long> ids)
        {
            bool result = false;
            // The value -1 falls outside the enable NULL-or-1 filter of
            // GetPromotionCouponListPager, GetAllPromotionCoupon and IsExistPromotionCoupon, so
            // marked coupons drop out of them; GetPromotionCouponByUid has no enable filter and
            // still returns them.
            string sql = "UPDATE promotionCoupon SET enable = -1 WHERE uId = @uId";
            try
            {
                Dictionary<long, string> DicTSQLnew = new Dictionary<long, string>();
                Dictionary<long, SQLiteParameter[]> DicParameters = new Dictionary<long, SQLiteParameter[]>();
                foreach (long promotionCoupon in ids)
                {
                    // Duplicate ids collapse to one entry: ids 3, 3, 8 yield two UPDATE
                    // statements.
                    if (!DicTSQLnew.ContainsKey(promotionCoupon))
                    {
                        DicTSQLnew.Add(promotionCoupon, sql);
                    }
                    SQLiteParameter[] parameters = new SQLiteParameter[] 
                        { 
                            new SQLiteParameter("@uId", promotionCoupon)
                        };
                    if (!DicParameters.ContainsKey(promotionCoupon))
                    {
                        DicParameters.Add(promotionCoupon, parameters);
                    }
                }
                // As in AddPromotionCouponList, the two uid-keyed dictionaries are handed to
                // ExecTSQL together and its boolean is returned.
                result = DBHelper.ExecTSQL<long>(DicTSQLnew, DicParameters);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 修改优惠券
        /// </summary>
        /// <param name="promotionCoupon"></param>
        /// <returns></returns>
        internal static bool ModifyPromotionCoupon(PromotionCoupon promotionCoupon)
        {
            bool Result = false;
            // Every column except uid is overwritten from the object, so a caller changing one
            // field must pass a fully populated coupon; uid only selects the row.
            string TSQL = "UPDATE promotionCoupon SET enable = @enable, name = @name, startDate = @startDate, endDate = @endDate, avaliableBeginTime = @avaliableBeginTime" +
                          ", avaliableEndTime = @avaliableEndTime, description = @description, avaliableQuantity = @avaliableQuantity, printingRequireCustomer = @printingRequireCustomer" +
                          ", printingRequireAmount = @printingRequireAmount, requiredAmount = @requiredAmount, codeLength = @codeLength, couponTemplate = @couponTemplate WHERE uid = @uid";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] 
                                    { 
                                        new SQLiteParameter("@uid", promotionCoupon.Uid), new SQLiteParameter("@enable", promotionCoupon.Enable),
                                        new SQLiteParameter("@name", promotionCoupon.Name), new SQLiteParameter("@startDate", promotionCoupon.StartDate),
                                        new SQLiteParameter("@endDate", promotionCoupon.EndDate), new SQLiteParameter("@avaliableBeginTime", promotionCoupon.AvaliableBeginTime),
                                        new SQLiteParameter("@avaliableEndTime", promotionCoupon.AvaliableEndTime), new SQLiteParameter("@description", promotionCoupon.Description),
                                        new SQLiteParameter("@avaliableQuantity", promotionCoupon.AvaliableQuantity), new SQLiteParameter("@printingRequireCustomer", promotionCoupon.PrintingRequireCustomer),
                                        new SQLiteParameter("@printingRequireAmount", promotionCoupon.PrintingRequireAmount), new SQLiteParameter("@requiredAmount", promotionCoupon.RequiredAmount),
                                        new SQLiteParameter("@codeLength", promotionCoupon.CodeLength), new SQLiteParameter("@couponTemplate", promotionCoupon.CouponTemplate)
                                    };
                // False when no row has the coupon's Uid; no row is inserted in that case.
                Result = DBHelper.ExecuteCommand(TSQL, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// 扣减优惠券可用数量
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="minusQty"></param>
        /// <returns></returns>
        internal static bool ModifyCustomerCouponMinusAvaliableQty(long uid, decimal minusQty)
        {
            // The subtraction runs inside the UPDATE, so it applies to the value stored at
            // execution time rather than to one read earlier: stored 10 with minusQty 3 leaves 7.
            // No bound is applied here, so stored 2 minus 3 leaves -1.
            string sql = "UPDATE promotionCoupon SET avaliableQuantity = avaliableQuantity - @avaliableQuantity WHERE UId = @UId";
            SQLiteParameter[] prameters = new SQLiteParameter[] { new SQLiteParameter("@UId", uid), new SQLiteParameter("@avaliableQuantity", minusQty) };
            // With no handler in this method, a database error reaches the caller unlogged; false
            // means no row matched uid.
            return DBHelper.ExecuteCommand(sql, prameters) > 0;
        }

        /// <summary>
        /// 修改优惠券可用数量
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        internal static bool ModifyCustomerCouponAvaliableQty(long uid, decimal qty)
        {
            // Overwrites the quantity outright, unlike ModifyCustomerCouponMinusAvaliableQty,
            // which subtracts from the stored value.
            string sql = "UPDATE promotionCoupon SET avaliableQuantity = @Qty WHERE UId = @UId";
            SQLiteParameter[] prameters = new SQLiteParameter[] { new SQLiteParameter("@UId", uid), new SQLiteParameter("@Qty", qty) };
            return DBHelper.ExecuteCommand(sql, prameters) > 0;
        }
               
        /// <summary>
        /// 修改优惠券Enable
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        internal static bool ModifyCustomerCouponEnable(long uid, int enable)
        {
            // Passing -1 has the same effect for this uid as LogicDeletePromotionCouponForBatch;
            // of the values an int can carry, only 1 keeps the row visible to the enable-filtered
            // queries.
            string sql = "UPDATE promotionCoupon SET enable = @Enable WHERE UId = @UId";
            SQLiteParameter[] prameters = new SQLiteParameter[] { new SQLiteParameter("@UId", uid), new SQLiteParameter("@Enable", enable) };
            return DBHelper.ExecuteCommand(sql, prameters) > 0;
        }
        # region 方法

        /// <summary>
        /// 获取优惠券列表，分页
        /// </summary>
        /// <param name="recordCount"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        internal static List<PromotionCoupon> GetPromotionCouponListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            List<PromotionCoupon> PromotionCouponList = new List<PromotionCoupon>();
            // The count and page queries share the same WHERE clause so that recordCount matches
            // the rows being paged; ordering by uId keeps page boundaries consistent between
            // calls.
            string TSQLCount = "SELECT COUNT(*) FROM promotionCoupon WHERE enable IS NULL or enable == @enable";
            string TSQL = "SELECT * FROM promotionCoupon WHERE enable IS NULL OR enable == @enable ORDER BY uId";
            // ExecutePager fills recordCount through the ref argument and returns the reader whose
            // rows are mapped below; the single parameter binds enable to 1.
            using (DBThreadDataReader dtr = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, TSQL, TSQLCount, new SQLiteParameter("enable", (int)1)))
            {
                // The using block disposes the reader even if dbReader throws while mapping a row.
                while (dtr.Read())
                {
                    PromotionCouponList.Add(dbReader(dtr));
                }
            }
            return PromotionCouponList;
        }     

        /// <summary>
        /// 获取所有的优惠券信息
        /// </summary>
        /// <returns></returns>
        internal static List<PromotionCoupon> GetAllPromotionCoupon()
        {
            List<PromotionCoupon> PromotionCouponList = new List<PromotionCoupon>();
            // Same visibility rule as the pager, with 1 written inline; no ORDER BY is given, so
            // row order is whatever SQLite returns, and only dbReader's own handler logs errors
            // here.
            string TSQL = "SELECT * FROM promotionCoupon WHERE enable IS NULL or enable == 1";
            using (DBThreadDataReader dtr = DBHelper.GetReader(TSQL))
            {
                while (dtr.Read())
                {
                    PromotionCouponList.Add(dbReader(dtr));
                }
            }
            return PromotionCouponList;
        }

        /// <summary>
        /// 根据uid获取优惠券
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static PromotionCoupon GetPromotionCouponByUid(long uid)
        {
            // No enable filter, so coupons marked -1 are still found; only the first row read is
            // mapped.
            string TSQL = "SELECT * FROM promotionCoupon WHERE Uid = @Uid";
            try
            {
                using (DBThreadDataReader dtr = DBHelper.GetReader(TSQL, new SQLiteParameter("@Uid", uid)))
                {
                    // Null when no row matches; returning inside the using block still disposes
                    // the reader.
                    return dtr.Read() ? dbReader(dtr) : null;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 检查是否存在canUseJustInTime的优惠券
        /// </summary>
        /// <returns></returns>
        internal static bool IsExistCanUseJustInTime()
        {
            bool result = false;
            // A SQLiteException is logged and swallowed, leaving result false, so a failed query
            // reads the same as no matching coupon; any other exception is logged and rethrown.
            string TSQL = "SELECT 1 FROM promotionCoupon WHERE canUseJustInTime = 1";
            try
            {
                // True when DBHelper.GetScalar yields a positive value, which the selected
                // constant 1 gives for a matching row.
                result = DBHelper.GetScalar(TSQL) > 0;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("检查是否存在canUseJustInTime的优惠券时异常：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("检查是否存在canUseJustInTime的优惠券时异常(Ex)：" + ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 检查是否存在优惠券配置
        /// </summary>
        /// <returns></returns>
        internal static bool IsExistPromotionCoupon()
        {
            bool result = false;
            // Same pattern as IsExistCanUseJustInTime, using the enable NULL-or-1 rule of the list
            // queries to decide whether any visible coupon exists.
            string TSQL = "SELECT 1 FROM promotionCoupon WHERE enable IS NULL or enable == 1";
            try
            {
                result = DBHelper.GetScalar(TSQL) > 0;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("检查是否存在优惠券配置时异常：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("检查是否存在优惠券配置时异常(Ex)：" + ex.ToString());
                throw ex;
            }
            return result;
        }
        /// <summary>
        /// 读取优惠券DB
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static PromotionCoupon dbReader(DBThreadDataReader reader)
        {
            // A property is set only when its column is not NULL; otherwise it keeps its default.
            // Any exception is logged and then thrown again.
            PromotionCoupon promotionCoupon = new PromotionCoupon();
            try
            {
                // Direct casts such as (int) need the boxed value to be exactly that type; any
                // other stored type throws InvalidCastException, which the handler below logs.
                if (DBNull.Value != reader["enable"])
                {
                    promotionCoupon.Enable = (int)reader["enable"];
                }
                if (DBNull.Value != reader["name"])
                {
                    promotionCoupon.Name = (string)reader["name"];
                }
                if (DBNull.Value != reader["startDate"])
                {
                    promotionCoupon.StartDate = (DateTime)reader["startDate"];
                }
                if (DBNull.Value != reader["endDate"])
                {
                    promotionCoupon.EndDate = (DateTime)reader["endDate"];
                }
                if (DBNull.Value != reader["avaliableBeginTime"])
                {
                    // Only the time of day is kept: a stored value at 09:30 on any day yields
                    // 09:30:00, and the date part is discarded.
                    promotionCoupon.AvaliableBeginTime = Convert.ToDateTime(reader["avaliableBeginTime"]).TimeOfDay;
                }

                if (DBNull.Value != reader["avaliableEndTime"])
                {
                    promotionCoupon.AvaliableEndTime = Convert.ToDateTime(reader["avaliableEndTime"]).TimeOfDay;
                }
                if (DBNull.Value != reader["uid"])
                {
                    promotionCoupon.Uid = (long)reader["uid"];
                }
                if (DBNull.Value != reader["description"])
                {
                    promotionCoupon.Description = (string)reader["description"];
                }
                if (DBNull.Value != reader["avaliableQuantity"])
                {
                    promotionCoupon.AvaliableQuantity = (int)reader["avaliableQuantity"];
                }
                if (DBNull.Value != reader["printingRequireCustomer"])
                {
                    promotionCoupon.PrintingRequireCustomer = (int)reader["printingRequireCustomer"];
                }
                if (DBNull.Value != reader["printingRequireAmount"])
                {
                    promotionCoupon.PrintingRequireAmount = (int)reader["printingRequireAmount"];
                }
                if (DBNull.Value != reader["requiredAmount"])
                {
                    // Convert.ToDecimal accepts integer, real or numeric text storage, unlike the
                    // direct casts used for the other fields.
                    promotionCoupon.RequiredAmount = Convert.ToDecimal(reader["requiredAmount"]);
                }
                if (DBNull.Value != reader["codeLength"])
                {
                    promotionCoupon.CodeLength = (int)reader["codeLength"];
                }
                if (DBNull.Value != reader["couponTemplate"])
                {
                    promotionCoupon.CouponTemplate = (string)reader["couponTemplate"];
                }                           
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("DAL读取优惠券出错：" + ex.Message + "\r\n" + ex.StackTrace);
                // A bare throw keeps the original stack trace; the log line carries the message
                // and stack trace rather than ex.ToString().
                throw;
            }
            return promotionCoupon;
        }
        # endregion
    }
}
