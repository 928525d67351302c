/*
 * Loads enabled product-redemption promotion rules from the local SQLite store and maps each
 * joined row to one PromotionProductRedemption. QueryPromotionProductRedemption builds the SQL
 * text and its parameter list, adding optional time-window and coupon filters. It then hands both
 * to LoadPromotionProductRedemption, which runs the reader and copies the columns into the object
 * and into its nested rule, coupon and shopping-card rule. Each result row becomes exactly one
 * object, so a rule joined to several redemption rows yields several objects that share the same
 * rule uid.
 */
using PeltaLin.Infrastructure.Data.Log;
using cn.dalrerio.peltalin.checkout.domain;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PosTouch.DAL
{
    class PromotionProductRedemptionProvider
    {
        /// <summary>
        /// The filters below are joined with AND. A null argument drops its filter instead of
        /// matching nulls, so passing null for both returns every enabled redemption rule, whatever
        /// its time window or coupon.
        /// </summary>
        internal static IList<PromotionProductRedemption> QueryPromotionProductRedemption(int? userId, DateTime? now, long? promotionCouponUid)
        {
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            string sql =
                "select ppr.requireTotalAmount, ppr.redemptionProductsAndCount, ppr.redemptionPrice, ppr.promotionRuleUid ";
            sql += ",pr.cronExpression,pr.excludeDateTime, pr.promotionCouponUid, pr.forCustomer,pr.startdatetime,pr.enddatetime,pr.shoppingCardRuleUid,pr.useType,pr.name,pr.paymethods,pr.modes,pr.type ";
            sql +=
                "from promotionrule pr inner join promotionproductredemption ppr on ppr.promotionRuleUid = pr.uid ";
            sql += "where pr.type in ('PromotionProductRedemption') and pr.enable = 1 ";
            if (now != null)
            {
                // Both bounds are inclusive. The time is bound as a year-first, zero-padded text
                // string, so SQLite compares it as text with the stored columns, and in that
                // layout text order follows time order.
                sql += "and pr.startDatetime <= @NowDate and pr.endDatetime >= @NowDate ";
                param.Add(new SQLiteParameter("@NowDate", ((DateTime)now).ToString("yyyy-MM-dd HH:mm:ss.f")));
            }

            if (promotionCouponUid != null)
            {
                // Only rules tied to this coupon match. With a null argument, rules with and
                // without a coupon are both returned.
                sql += "and pr.promotionCouponUid = @PromotionCouponUid ";
                param.Add(new SQLiteParameter("@PromotionCouponUid", promotionCouponUid));
            }

            // The highest required total comes first, so a caller walking the list meets the
            // largest threshold before the smaller ones. For example, thresholds 50, 200 and 100
            // come back as 200, 100, 50.
            sql += "order by ppr.requireTotalAmount desc ";
            return LoadPromotionProductRedemption(sql, param);
        }

        private static IList<PromotionProductRedemption> LoadPromotionProductRedemption(string sqlSafe,
                                                                                       List<SQLiteParameter> param)
        {
            // Stays empty, not null, when no row matches.
            IList<PromotionProductRedemption> ppds = new List<PromotionProductRedemption>();
            try
            {
                // The using block disposes of the reader when the loop ends or when a conversion
                // throws.
                using (SQLiteDataReader reader = DBHelper.GetReader(sqlSafe, param.ToArray()))
                {
                    while (reader.Read())
                    {
                        // Each column is copied only when it is not NULL, so a NULL leaves the
                        // property at whatever value a new instance already holds.
                        PromotionProductRedemption ppr = new PromotionProductRedemption();
                        if (reader["redemptionPrice"] != DBNull.Value)
                        {
                            ppr.RedemptionPrice = Convert.ToDecimal(reader["redemptionPrice"]);
                        }
                        if (reader["redemptionProductsAndCount"] != DBNull.Value)
                        {
                            ppr.RedemptionProductsAndCount = reader["redemptionProductsAndCount"].ToString();
                        }
                        if (reader["requireTotalAmount"] != DBNull.Value)
                        {
                            ppr.RequireTotalAmount = Convert.ToDecimal(reader["requireTotalAmount"]);
                        }

                        if (reader["promotionRuleUid"] != DBNull.Value)
                        {
                            // PromotionRule is dereferenced directly, so a new
                            // PromotionProductRedemption must already carry a rule object. The
                            // same holds for PromotionCoupon and ShoppingCardRule further down.
                            ppr.PromotionRule.Uid = Convert.ToInt64(reader["promotionRuleUid"]);
                        }
                        if (reader["useType"] != DBNull.Value)
                        {
                            ppr.PromotionRule.UseType = Convert.ToInt32(reader["useType"]);
                        }

                        if (reader["forCustomer"] != DBNull.Value)
                        {
                            ppr.PromotionRule.ForCustomer = Convert.ToInt32(reader["forCustomer"]);
                        }
                        if (reader["CronExpression"] != DBNull.Value)
                        {
                            ppr.PromotionRule.CronExpression = Convert.ToString(reader["CronExpression"]);
                        }
                        if (reader["StartDateTime"] != DBNull.Value)
                        {
                            ppr.PromotionRule.StartDateTime = Convert.ToDateTime(reader["StartDateTime"]);
                        }
                        if (reader["EndDateTime"] != DBNull.Value)
                        {
                            ppr.PromotionRule.EndDateTime = Convert.ToDateTime(reader["EndDateTime"]);
                        }

                        if (reader["ExcludeDateTime"] != DBNull.Value)
                        {
                            ppr.PromotionRule.ExcludeDateTime = Convert.ToString(reader["ExcludeDateTime"]);
                        }

                        if (reader["name"] != DBNull.Value)
                        {
                            ppr.PromotionRule.Name = Convert.ToString(reader["name"]);
                        }

                        if (reader["paymethods"] != DBNull.Value)
                        {
                            ppr.PromotionRule.Paymethods = Convert.ToString(reader["paymethods"]);
                        }

                        if (reader["modes"] != DBNull.Value)
                        {
                            // A comma-separated value such as a,b becomes the list [a, b]. An
                            // empty string becomes a list with one empty entry.
                            ppr.PromotionRule.Modes = Convert.ToString(reader["modes"]).Split(',').ToList();
                        }

                        if (reader["type"] != DBNull.Value)
                        {
                            // Type is set to the fixed category name, while RealType keeps the
                            // stored type text. Here the WHERE clause limits both to the same
                            // value.
                            ppr.PromotionRule.Type = "PromotionProductRedemption";
                            ppr.PromotionRule.RealType = Convert.ToString(reader["type"]);
                        }

                        if (reader["promotionCouponUid"] != DBNull.Value)
                        {
                            ppr.PromotionCoupon.Uid = Convert.ToInt64(reader["promotionCouponUid"]);
                        }

                        if (reader["ShoppingCardRuleUid"] != DBNull.Value)
                        {
                            ppr.ShoppingCardRule.Uid = Convert.ToInt64(reader["ShoppingCardRuleUid"]);
                        }

                        ppds.Add(ppr);
                    }
                }

                return ppds;
            }
            catch (Exception e)
            {
                // Only the message is logged. The exception is then thrown again, so callers still
                // see the failure and receive no partial list.
                LoggerFactory.GetLogger().ErrorAsync(e.Message);
                throw e;
            }
        }
    }
}
