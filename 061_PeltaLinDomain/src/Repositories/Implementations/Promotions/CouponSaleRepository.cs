/*
 * Records coupon purchases in the offline table couponSale. AddCouponSale inserts a batch of
 * CouponSale rows through one unit of work. DeleteCouponSale does not remove rows: it sets state
 * to 2 and fills cancelDate for the given coupon codes. GetCouponSale returns an empty list
 * without querying the database.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Promotions.Coupon;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations.Promotions
{
    public class CouponSaleRepository : ICouponSaleRepository
    {
        /// <summary>
        /// A null or empty list returns false before any connection is opened. Otherwise the result
        /// of SaveChanges is returned, and any exception is logged and turned into false.
        /// </summary>
        public bool AddCouponSale(List<CouponSale> couponSaleList)
        {
            bool reuslt = false;

            if (couponSaleList == null || couponSaleList.Count() == 0)
                return reuslt;

            var strSql = @"INSERT INTO couponSale (
                           uid,
                           userId,
                           guiderUid,
                           couponCodeId,
                           couponCode,
                           buyOrderNo,
                           cashierUid,
                           buyDate,
                           payMethod,
                           payMethodCode,
                           payAmount,
                           state,
                           cancelDate
                       )
                       VALUES (
                           @uid,
                           @userId,
                           @guiderUid,
                           @couponCodeId,
                           @couponCode,
                           @buyOrderNo,
                           @cashierUid,
                           @buyDate,
                           @payMethod,
                           @payMethodCode,
                           @payAmount,
                           @state,
                           @cancelDate
                       );
";

            try
            {
                using (var work = DBConnectionFactory.CreateUintOfWork(Databases.OfflineDatabase))
                {
                    foreach (var item in couponSaleList)
                    {
                        var parameters = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@uid", item.uid),
                            new SQLiteParameter("@userId", item.userId),
                            new SQLiteParameter("@guiderUid", item.guiderUid),
                            new SQLiteParameter("@couponCodeId", item.couponCodeId),
                            new SQLiteParameter("@couponCode", item.couponCode),
                            new SQLiteParameter("@buyOrderNo", item.buyOrderNo),
                            new SQLiteParameter("@cashierUid", item.cashierUid),
                            new SQLiteParameter("@buyDate", item.buyDate),
                            new SQLiteParameter("@payMethod", item.payMethod),
                            new SQLiteParameter("@payMethodCode", item.payMethodCode),
                            new SQLiteParameter("@payAmount", item.payAmount),
                            new SQLiteParameter("@state", item.state),
                            new SQLiteParameter("@cancelDate", item.cancelDate),
                        };

                        // Each item's insert is only queued on the shared unit of work; nothing is
                        // committed until SaveChanges below.
                        work.ExecuteCommand(strSql, parameters);
                    }

                    reuslt = work.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("购买优惠券激活时出错", ex);
            }

            return reuslt;
        }

        public bool DeleteCouponSale(List<string> couponCodes)
        {
            bool reuslt = false;

            try
            {
                DateTime nowtime = DateTime.Now;
                var parameters = new List<SQLiteParameter>();
                // cancelDate is stored as text from DateTime.Now.ToString(), so it holds local
                // time formatted by the current culture rather than a value bound as a DateTime.
                parameters.Add(new SQLiteParameter("@cancelDate", nowtime.ToString()));
                string[] codes = couponCodes.Select((o, i) => "@code" + i).ToArray();
                for (int i = 0; i < couponCodes.Count; i++)
                    parameters.Add(new SQLiteParameter("@code" + i, couponCodes[i].ToString()));
                string strSql = string.Format("update couponSale set state=2,cancelDate=@cancelDate WHERE couponCode IN ({0})", string.Join(",", codes));

                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    // The result is true when at least one coupon row was updated. Codes that
                    // match no row are passed over without any error.
                    reuslt = connection.ExecuteNonQuery(strSql, parameters.ToArray()) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("退优惠券时出错", ex);
            }

            return reuslt;
        }

        /// <summary>
        /// Returns a new empty list on every call; no query is made.
        /// </summary>
        public List<CouponSale> GetCouponSale()
        {
            return new List<CouponSale>();
        }
    }
}
