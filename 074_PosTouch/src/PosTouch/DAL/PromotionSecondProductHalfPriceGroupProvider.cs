/*
 * Loads enabled second-product-half-price promotions from SQLite as groups, each carrying its rule
 * settings and the products it covers. QueryPromotionSecondProductHalfPriceGroup builds the SQL
 * with optional time-window and coupon filters. LoadPromotionSecondProductHalfPriceGroups reads
 * the joined rows, creates one PromotionSecondProductHalfPriceGroup per group uid on that group's
 * first row, and appends a PromotionSecondProductHalfPrice for each row that names a product.
 * Groups are keyed by the group's own uid rather than the rule uid, so one rule can yield several
 * groups, each with its own copy of the rule fields.
 */
using PeltaLin.Infrastructure.Data.Log;
using cn.dalrerio.peltalin.checkout.domain;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PosTouch.DAL
{
    class PromotionSecondProductHalfPriceGroupProvider
    {
        /// <summary>
        /// The filters are joined with AND, and a null argument drops its filter. Passing null for
        /// both returns every enabled rule of this type, whatever its time window or coupon.
        /// </summary>
        internal static IList<PromotionSecondProductHalfPriceGroup> QueryPromotionSecondProductHalfPriceGroup(int? userId, DateTime? now,
            long? promotionCouponUid)
        {
            List<SQLiteParameter> param = new List<SQLiteParameter>();
            // The group uid is aliased so it is not confused with pr.uid, and the loader reads it
            // under that alias.
            string sql =
                "select pspg.promotionRuleUid, pspg.uid as promotionSecondProductHalfPriceGroupUid, pspg.secondProductDiscount, pspg.LimitSameProduct, pspg.promotionProductSelectionRuleUid, psp.productUid ";
            sql += ",pr.cronExpression,pr.excludeDateTime,pr.maxDiscountableQuantity, pr.promotionCouponUid,pr.forCustomer,pr.startdatetime,pr.enddatetime,pr.shoppingCardRuleUid,pr.enjoyCustomerDiscount,pr.useType,pr.name,pr.paymethods,pr.modes,pr.type ";
            // The left join keeps groups that have no product rows. Such a group comes back as one
            // row whose productUid is NULL.
            sql += "from promotionrule pr inner join promotionsecondproducthalfpricegroup pspg on pspg.promotionRuleUid = pr.uid left join promotionsecondproducthalfprice psp on psp.groupUid = pspg.uid ";
            sql += "where pr.type in ('PromotionSecondProductHalfPrice') and pr.`enable` = 1 ";

            if (now != null)
            {
                // Both bounds are inclusive. The value is bound as year-first, zero-padded text,
                // so text order against the stored columns follows time order.
                sql += "and pr.startDatetime <= @NowDate and pr.endDatetime >= @NowDate ";
                param.Add(new SQLiteParameter("@NowDate", ((DateTime)now).ToString("yyyy-MM-dd HH:mm:ss.f")));
            }

            if (promotionCouponUid != null)
            {
                // With a null argument, rules with and without a coupon are both kept.
                sql += "and pr.promotionCouponUid = @PromotionCouponUid ";
                param.Add(new SQLiteParameter("@PromotionCouponUid", promotionCouponUid));
            }

            // No ORDER BY is added, so groups appear in whatever order SQLite returns the rows.
            return LoadPromotionSecondProductHalfPriceGroups(sql, param);
        }

        private static IList<PromotionSecondProductHalfPriceGroup> LoadPromotionSecondProductHalfPriceGroups(string sqlSafe,
                                                                                        List<SQLiteParameter> param)
        {
            IList<PromotionSecondProductHalfPriceGroup> groupList = new List<PromotionSecondProductHalfPriceGroup>();
            // Maps each group uid to the group already built. groupList keeps the same groups in
            // first-seen order and is what gets returned.
            IDictionary<long?, PromotionSecondProductHalfPriceGroup> groupMap = new Dictionary<long?, PromotionSecondProductHalfPriceGroup>();
            try
            {
                using (SQLiteDataReader reader = DBHelper.GetReader(sqlSafe, param.ToArray()))
                {
                    while (reader.Read())
                    {
                        // Keyed on the group uid, not on promotionRuleUid. Two groups under one
                        // rule therefore give two separate entries.
                        long promotionSecondProductHalfPriceGroupUid = Convert.ToInt64(reader["promotionSecondProductHalfPriceGroupUid"]);
                        PromotionSecondProductHalfPriceGroup group = null;
                        if (!groupMap.TryGetValue(promotionSecondProductHalfPriceGroupUid, out group))
                        {
                            group = new PromotionSecondProductHalfPriceGroup();
                            group.Uid = promotionSecondProductHalfPriceGroupUid;
                            // secondProductDiscount and promotionRuleUid are converted without a
                            // NULL check, so both must hold a value on every group row.
                            group.SecondProductDiscount = Convert.ToDecimal(reader["secondProductDiscount"]);
                            if (reader["maxDiscountableQuantity"] != DBNull.Value)
                            {
                                // The rule's maxDiscountableQuantity is stored on the group
                                // itself, under a different property name, rather than on
                                // PromotionRule.
                                group.PromotionRuleMaxDiscountableQuantity = Convert.ToDecimal(reader["maxDiscountableQuantity"]);
                            }
                            if (reader["LimitSameProduct"] != DBNull.Value)
                            {
                                group.LimitSameProduct = Convert.ToInt32(reader["LimitSameProduct"]);
                            }
                            if (reader["promotionProductSelectionRuleUid"] != DBNull.Value)
                            {
                                group.PromotionProductSelectionRuleUid = Convert.ToInt64(reader["promotionProductSelectionRuleUid"]);
                            }

                            group.PromotionRule.Uid = Convert.ToInt64(reader["promotionRuleUid"]);
                            if (reader["useType"] != DBNull.Value)
                            {
                                group.PromotionRule.UseType = Convert.ToInt32(reader["useType"]);
                            }

                            if (reader["forCustomer"] != DBNull.Value)
                            {
                                group.PromotionRule.ForCustomer = Convert.ToInt32(reader["forCustomer"]);
                            }
                            if (reader["CronExpression"] != DBNull.Value)
                            {
                                group.PromotionRule.CronExpression = Convert.ToString(reader["CronExpression"]);
                            }
                            if (reader["StartDateTime"] != DBNull.Value)
                            {
                                group.PromotionRule.StartDateTime = Convert.ToDateTime(reader["StartDateTime"]);
                            }
                            if (reader["EndDateTime"] != DBNull.Value)
                            {
                                group.PromotionRule.EndDateTime = Convert.ToDateTime(reader["EndDateTime"]);
                            }

                            if (reader["ExcludeDateTime"] != DBNull.Value)
                            {
                                group.PromotionRule.ExcludeDateTime = Convert.ToString(reader["ExcludeDateTime"]);
                            }

                            if (reader["enjoyCustomerDiscount"] != DBNull.Value)
                            {
                                // Only a stored 1 counts as true. A 0 or any other number gives
                                // false.
                                group.PromotionRule.EnjoyCustomerDiscount = Convert.ToInt32(reader["enjoyCustomerDiscount"]) == 1;
                            }

                            if (reader["name"] != DBNull.Value)
                            {
                                group.PromotionRule.Name = Convert.ToString(reader["name"]);
                            }

                            if (reader["paymethods"] != DBNull.Value)
                            {
                                group.PromotionRule.Paymethods = Convert.ToString(reader["paymethods"]);
                            }

                            if (reader["modes"] != DBNull.Value)
                            {
                                group.PromotionRule.Modes = Convert.ToString(reader["modes"]).Split(',').ToList();
                            }

                            if (reader["type"] != DBNull.Value)
                            {
                                // Type is set to the fixed category name, and RealType keeps the
                                // stored text. The WHERE clause makes the two the same here.
                                group.PromotionRule.Type = "PromotionSecondProductHalfPrice";
                                group.PromotionRule.RealType = Convert.ToString(reader["type"]);
                            }

                            if (reader["promotionCouponUid"] != DBNull.Value)
                            {
                                group.PromotionCoupon.Uid = Convert.ToInt64(reader["promotionCouponUid"]);
                            }

                            if (reader["ShoppingCardRuleUid"] != DBNull.Value)
                            {
                                group.ShoppingCardRule.Uid = Convert.ToInt64(reader["ShoppingCardRuleUid"]);
                            }

                            // The list starts empty here so the product step below can append to
                            // it, even on the group's first row. A group with no products from the
                            // left join keeps this empty list.
                            group.PromotionSecondProductHalfPrices = new List<PromotionSecondProductHalfPrice>();

                            // Add cannot meet a duplicate key, because TryGetValue above has just
                            // found none for this uid.
                            groupMap.Add(promotionSecondProductHalfPriceGroupUid, group);
                            groupList.Add(group);
                        }

                        // A NULL productUid comes only from the left join for a group without
                        // products, and it adds nothing. For example, a group with products 11 and
                        // 12 gives two rows and ends with two entries, while a group with none
                        // gives one row and an empty list.
                        if (reader["productUid"] != DBNull.Value)
                        {
                            PromotionSecondProductHalfPrice pspp = new PromotionSecondProductHalfPrice();
                            pspp.ProductUid = Convert.ToInt64(reader["productUid"]);
                            group.PromotionSecondProductHalfPrices.Add(pspp);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged. The exception is then thrown again, so the return
                // below is skipped and the caller sees the failure.
                LoggerFactory.GetLogger().ErrorAsync(e.Message);
                throw e;
            }

            // Reached only when every row was read. The list is empty when nothing matched.
            return groupList;
        }
    }
}
