/*
 * Loads enabled per-product discount rules, including privilege-card discounts, from SQLite and
 * groups them by promotion rule. QueryPromotionProudctDiscount builds the SQL and the parameter
 * list with optional time-window and coupon filters. LoadPromotionProudctDiscounts reads the
 * joined rows, creates one PromotionProductDiscountGroup per rule uid on that rule's first row,
 * and adds a PromotionProductDiscount to the group for every row. A dictionary finds the group for
 * a repeated uid, while a parallel list keeps the groups in the order they were first seen and is
 * what the caller receives.
 */
using PeltaLin.Infrastructure.Data.Log;
using cn.dalrerio.peltalin.checkout.domain;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PosTouch.DAL
{
    class PromotionProudctDiscountProvider
    {
        /// <summary>
        /// The filters are joined with AND, and a null argument drops its filter entirely. Passing
        /// null for both therefore returns every enabled rule of the two types, whatever its time
        /// window or coupon.
        /// </summary>
        internal static IList<PromotionProductDiscountGroup> QueryPromotionProudctDiscount(int? userId, DateTime? now,
            long? promotionCouponUid)
        {
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            string sql =
                "select ppd.productUid, ppd.discount, ppd.discountPrice, ppd.discountType, ppd.promotionRuleUid, ppd.promotionProductSelectionRuleUid ";

            sql += ",pr.cronExpression,pr.excludeDateTime,pr.enjoyCustomerDiscount,pr.maxDiscountableQuantity, pr.promotionCouponUid, pr.discountHighPriceProductFirst,pr.forCustomer,pr.startdatetime,pr.enddatetime,pr.shoppingCardRuleUid,pr.useType,pr.name,pr.paymethods,pr.modes,pr.type ";
            sql +=
                "from promotionrule pr inner join promotionproductdiscount ppd on ppd.promotionRuleUid = pr.uid ";
            // PrivilegeCardDiscount rules share the promotionproductdiscount table and go through
            // the same loading path. The backquotes only quote the enable column name.
            sql += "where pr.type in ('PromotionProductDiscount', 'PrivilegeCardDiscount') and pr.`enable` = 1 ";

            if (now != null)
            {
                // Both bounds are inclusive. The time is bound as year-first, zero-padded text, so
                // SQLite compares it as text with the stored columns, and in that layout text
                // order follows time order.
                sql += "and pr.startDatetime <= @NowDate and pr.endDatetime >= @NowDate ";
                param.Add(new SQLiteParameter("@NowDate", ((DateTime)now).ToString("yyyy-MM-dd HH:mm:ss.f")));
            }

            if (promotionCouponUid != null)
            {
                // With a null argument, rules with and without a coupon are both kept.
                sql += "and pr.promotionCouponUid = @PromotionCouponUid ";
                param.Add(new SQLiteParameter("@PromotionCouponUid", promotionCouponUid));
            }

            // Rows come back by discount in descending order. That order fixes both the order of
            // groups in the result, since each group sits where its rule's first row appears, and
            // the order in which products are added to a group. For example, rows (rule A, 0.9),
            // (rule B, 0.85), (rule A, 0.8) give the list [A, B], and A receives 0.9 and then 0.8.
            sql += "order by ppd.discount desc";
            return LoadPromotionProudctDiscounts(sql, param);
        }

        private static IList<PromotionProductDiscountGroup> LoadPromotionProudctDiscounts(string sqlSafe,
                                                                                        List<SQLiteParameter> param)
        {
            // Keyed by promotionRuleUid so a later row can find the group that already exists.
            // coGroupList holds the same groups in first-seen order.
            IDictionary<long, PromotionProductDiscountGroup> coGroups = new Dictionary<long, PromotionProductDiscountGroup>();
            IList<PromotionProductDiscountGroup> coGroupList = new List<PromotionProductDiscountGroup>();
            try
            {
                using (SQLiteDataReader reader = DBHelper.GetReader(sqlSafe, param.ToArray()))
                {
                    while (reader.Read())
                    {
                        // Read without a NULL check. Through the inner join it equals the rule's
                        // own pr.uid, so every row of one rule carries the same key.
                        long promotionRuleUid = Convert.ToInt64(reader["promotionRuleUid"]);
                        PromotionProductDiscountGroup coGroup = null;
                        // Rule-level columns repeat on every row of the same rule, so they are
                        // copied only from the first row. Later rows only add their product line.
                        if (!coGroups.TryGetValue(promotionRuleUid, out coGroup))
                        {
                            coGroup = new PromotionProductDiscountGroup();
                            coGroup.PromotionRule.Uid = promotionRuleUid;
                            if (reader["maxDiscountableQuantity"] != DBNull.Value)
                            {
                                coGroup.MaxDiscountableQuantity = Convert.ToDecimal(reader["maxDiscountableQuantity"]);
                            }

                            if (reader["discountHighPriceProductFirst"] != DBNull.Value)
                            {
                                coGroup.DiscountHighPriceProductFirst = Convert.ToInt32(reader["discountHighPriceProductFirst"]);
                            }

                            if (reader["useType"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.UseType = Convert.ToInt32(reader["useType"]);
                            }

                            if (reader["forCustomer"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.ForCustomer = Convert.ToInt32(reader["forCustomer"]);
                            }
                            if (reader["CronExpression"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.CronExpression = Convert.ToString(reader["CronExpression"]);
                            }
                            if (reader["StartDateTime"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.StartDateTime = Convert.ToDateTime(reader["StartDateTime"]);
                            }
                            if (reader["EndDateTime"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.EndDateTime = Convert.ToDateTime(reader["EndDateTime"]);
                            }

                            if (reader["ExcludeDateTime"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.ExcludeDateTime = Convert.ToString(reader["ExcludeDateTime"]);
                            }

                            if (reader["name"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.Name = Convert.ToString(reader["name"]);
                            }

                            if (reader["enjoyCustomerDiscount"] != DBNull.Value)
                            {
                                // Only a stored 1 counts as true. A 0 or any other number gives
                                // false.
                                coGroup.PromotionRule.EnjoyCustomerDiscount = Convert.ToInt32(reader["enjoyCustomerDiscount"]) == 1;
                            }

                            if (reader["paymethods"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.Paymethods = Convert.ToString(reader["paymethods"]);
                            }

                            if (reader["modes"] != DBNull.Value)
                            {
                                coGroup.PromotionRule.Modes = Convert.ToString(reader["modes"]).Split(',').ToList();
                            }

                            if (reader["type"] != DBNull.Value)
                            {
                                // PromotionProductDiscount and PrivilegeCardDiscount rules get the
                                // same Type, so downstream code handles them alike. RealType keeps
                                // which of the two the row actually was.
                                coGroup.PromotionRule.Type = "PromotionProductDiscount";
                                coGroup.PromotionRule.RealType = Convert.ToString(reader["type"]);
                            }

                            if (reader["ShoppingCardRuleUid"] != DBNull.Value)
                            {
                                coGroup.ShoppingCardRule.Uid = Convert.ToInt64(reader["ShoppingCardRuleUid"]);
                            }

                            if (reader["promotionCouponUid"] != DBNull.Value)
                            {
                                coGroup.PromotionCoupon.Uid = Convert.ToInt64(reader["promotionCouponUid"]);
                            }

                            // The group is added to both collections at the same point, which
                            // keeps the dictionary and the list in step.
                            coGroupList.Add(coGroup);
                            coGroups[promotionRuleUid] = coGroup;
                        }

                        // One product discount is built per row, even when productUid is NULL. In
                        // that case ProductUid keeps the default of a new instance.
                        PromotionProductDiscount coProductDiscount = new PromotionProductDiscount();
                        if (reader["productUid"] != DBNull.Value)
                        {
                            coProductDiscount.ProductUid = Convert.ToInt64(reader["productUid"]);
                        }

                        if (reader["discount"] != DBNull.Value)
                        {
                            coProductDiscount.Discount = Convert.ToDecimal(reader["discount"]);
                        }
                        if (reader["discountPrice"] != DBNull.Value)
                        {
                            coProductDiscount.DiscountPrice = Convert.ToDecimal(reader["discountPrice"]);
                        }
                        if (reader["discountType"] != DBNull.Value)
                        {
                            coProductDiscount.DiscountType = Convert.ToInt32(reader["discountType"]);
                        }
                        if (reader["promotionProductSelectionRuleUid"] != DBNull.Value)
                        {
                            coProductDiscount.PromotionProductSelectionRuleUid = Convert.ToInt64(reader["promotionProductSelectionRuleUid"]);
                        }

                        // This also runs for a group's first row, right after the group was
                        // created above. So every group holds at least one product discount.
                        coGroup.addPromotionProductDiscount(coProductDiscount);
                    }
                }

                // An empty list, not null, when no row matched.
                return coGroupList;
            }
            catch (Exception e)
            {
                // Only the message is logged. The exception is then thrown again, so callers see
                // the failure and receive no partial result.
                LoggerFactory.GetLogger().ErrorAsync(e.Message);
                throw e;
            }
        }
    }
}
