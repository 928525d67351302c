/*
 * Stores customer coupons in the local CustomerCoupon table and tracks their sentState, where 0
 * marks a coupon not yet submitted. Insert, delete and state update go through parameterized
 * DBHelper.ExecuteCommand calls. The count and list methods both select rows with sentState = 0,
 * so at the same moment the count equals the list length. Every method except
 * ModifyCustomerCouponState logs its exceptions and returns false, 0 or an empty list.
 * ModifyCustomerCouponState lets exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    class CustomerCouponService
    {
        /// <summary>
        /// 新增会员优惠券
        /// </summary>
        /// <returns></returns>
        internal static bool AddCustomerCoupon(CustomerCoupon customerCoupon)
        {
            bool result = false;
            string sqlCommand = @"INSERT INTO CustomerCoupon(UId, Code, CustomerUid, TicketUid, PromotionCouponUid, CreateTime, SentState) VALUES(@UId, @Code, @CustomerUid, @TicketUid, @PromotionCouponUid, @CreateTime, @SentState)";

            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@UId", customerCoupon.UId),
                    new SQLiteParameter("@Code", customerCoupon.Code),
                    new SQLiteParameter("@CustomerUid", customerCoupon.CustomerUid),
                    new SQLiteParameter("@TicketUid", customerCoupon.TicketUid),
                    new SQLiteParameter("@PromotionCouponUid", customerCoupon.PromotionCouponUid),
                    new SQLiteParameter("@CreateTime", customerCoupon.CreateTime),
                    new SQLiteParameter("@SentState", customerCoupon.SentState)
                };

                // True when at least one row was inserted. If the command throws, the error is
                // logged and false is returned.
                result = DBHelper.ExecuteCommand(sqlCommand, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增会员优惠券时出错：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 通过UId删除会员优惠券
        /// </summary>
        internal static bool DeleteCustomerCouponByUId(long uid)
        {
            bool result = false;
            string sqlCommand = @"DELETE FROM CustomerCoupon WHERE uid = @uid";

            try
            {
                // Returns false both when no row has this uid and when the delete throws.
                result = DBHelper.ExecuteCommand(sqlCommand, new SQLiteParameter("@uid", uid)) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除会员优惠券出错：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 修改会员优惠券状态
        /// </summary>
        internal static bool ModifyCustomerCouponState(long uid, int sentState)
        {
            // This method has no try/catch, so database errors reach the caller instead of being
            // logged here.
            string sqlCommand = @"UPDATE CustomerCoupon SET sentState = @SentState WHERE UId = @UId";
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@UId", uid),
                new SQLiteParameter("@SentState", sentState)
            };

            // True when at least one coupon row was changed. An unknown uid gives false.
            return DBHelper.ExecuteCommand(sqlCommand, parameters) > 0;
        }

        /// <summary>
        /// 获取未提交的会员券数量
        /// </summary>
        internal static int GetCountByNotSet()
        {
            int count = 0;
            string sql = "SELECT COUNT(1) FROM CustomerCoupon WHERE sentState = 0";

            try
            {
                // The scalar COUNT is converted to int. On error, the logged exception leaves
                // count at 0.
                count = Convert.ToInt32(DBHelper.GetScalarX(sql));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取离线会员优惠券数量出错：" + ex.ToString());
            }
            return count;
        }

        /// <summary>
        /// 获取未提交的会员券
        /// </summary>
        internal static List<CustomerCoupon> GetCustomerCouponForNotSent()
        {
            List<CustomerCoupon> customerCoupons = new List<CustomerCoupon>();
            string sql = "SELECT * FROM CustomerCoupon WHERE sentState = 0";
            try
            {
                // A new object is created for each row inside the loop, so every list entry is a
                // separate coupon.
                CustomerCoupon customerCoupon = null;
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read()) {
                        customerCoupon = new CustomerCoupon();
                        // These columns are read without DBNull checks. A NULL in a numeric or
                        // date column makes Convert throw, which is caught below, and the coupons
                        // already added are still returned.
                        customerCoupon.UId = Convert.ToInt64(reader["uid"]);
                        customerCoupon.Code = Convert.ToString(reader["code"]);
                        customerCoupon.CreateTime = Convert.ToDateTime(reader["createTime"]);
                        customerCoupon.CustomerUid = Convert.ToInt64(reader["customerUid"]);
                        customerCoupon.PromotionCouponUid = Convert.ToInt64(reader["promotionCouponUid"]);
                        customerCoupon.SentState = Convert.ToInt32(reader["sentState"]);
                        customerCoupon.TicketUid = Convert.ToInt64(reader["TicketUid"]);
                        customerCoupons.Add(customerCoupon);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取离线会员优惠券出错：" + ex.ToString());
            }
            return customerCoupons;
        }
    }
}
