/*
 * Loads enabled gift promotions from the local SQLite database. QueryPromotionProductGift joins
 * promotionrule with promotiongift, restricted to type PromotionGift and optionally to the current
 * time window and a coupon. It passes the SQL and its parameters to LoadPromotionProductGifts.
 * That loader builds one PromotionGift per row, copying the non-null basket, gift, rule, coupon
 * and shopping-card columns. The query has no ORDER BY, so rows return in the order SQLite yields
 * them. Errors are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.domain;
using PeltaLin.Infrastructure.Data.Log;
using System.Data.SQLite;
using PeltaLin.Domain;


namespace PosTouch.DAL
{
  /// <summary>
  ///赠品
  /// </summary>
  class PromotionGiftProvider
  {
    /// <summary>
    /// 根据条件查询赠品
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="now"></param>
    /// <param name="promotionCouponUid"></param>
    /// <returns></returns>
    internal static IList<PromotionGift> QueryPromotionProductGift(int? userId, DateTime? now, long? promotionCouponUid)
    {
      // Each optional filter below appends its placeholder and adds its value here together, so
      // the SQL and the bound parameters stay in step.
      List<SQLiteParameter> sqliteParam = new List<SQLiteParameter>();

      string sqlSafe = "select pg.promotionRuleUid, pg.giftProductsAndCount, pg.basketProductsAndCount, pg.basketProductOptionQuantity, pg.giftProductOptionQuantity,pg.basketSelectionAndCount, pg.giftSelectionAndCount, pg.limitTimes ";
      sqlSafe += ",pr.cronExpression,pr.excludeDateTime, pr.promotionCouponUid, pr.forCustomer,pr.startdatetime,pr.enddatetime,pr.shoppingCardRuleUid,pr.enjoyCustomerDiscount,pr.useType,pr.name,pr.paymethods,pr.modes,pr.type ";
      sqlSafe += "from promotionrule pr inner join promotiongift pg on pg.promotionRuleUid = pr.uid ";
      // The inner join drops rules that have no gift row, and disabled rules are never returned.
      sqlSafe += "where pr.enable = 1 and pr.type in ('PromotionGift') ";
      // With now null, rules outside their start and end dates are returned too. Otherwise one
      // text-formatted @NowDate is checked against both bounds.
      if (now != null)
      {
        sqlSafe += "and pr.startDatetime <= @NowDate and pr.endDatetime >= @NowDate ";
        sqliteParam.Add(new SQLiteParameter("@NowDate", now.Value.ToString("yyyy-MM-dd HH:mm:ss.f")));
      }

      // A null coupon uid adds no filter; a value keeps only the rules tied to that coupon.
      if (promotionCouponUid != null)
      {
        sqlSafe += "and pr.promotionCouponUid = @PromotionCouponUid ";
        sqliteParam.Add(new SQLiteParameter("@PromotionCouponUid", promotionCouponUid));
      }

      return LoadPromotionProductGifts(sqlSafe, sqliteParam);
    }

    private static IList<PromotionGift> LoadPromotionProductGifts(String sqlSafe, List<SQLiteParameter> param)
    {
      IList<PromotionGift> promotionGiftList = new List<PromotionGift>();
      try
      {
        // Declared outside the loop but reassigned for each row, so every list entry is a distinct
        // object.
        PromotionGift gift = null;
        using (SQLiteDataReader reader = DBHelper.GetReader(sqlSafe, param.ToArray()))
        {
          while (reader.Read())
          {
            gift = new PromotionGift();
            // The basket and gift descriptions are kept as raw strings here; nothing in this
            // loader parses them.
            if (reader["basketProductsAndCount"] != DBNull.Value)
            {
              gift.BasketProductsAndCount = (reader["basketProductsAndCount"]).ToString();
            }
            if (reader["giftProductsAndCount"] != DBNull.Value)
            {
              gift.GiftProductsAndCount = reader["giftProductsAndCount"].ToString();
            }
            // The column names differ from the properties: basketProductOptionQuantity fills
            // RequireItemsQuorumQuantity and giftProductOptionQuantity fills
            // GiftItemsQuorumQuantity.
            if (reader["basketProductOptionQuantity"] != DBNull.Value)
            {
              gift.RequireItemsQuorumQuantity = Convert.ToDecimal(reader["basketProductOptionQuantity"]);
            }
            if (reader["giftProductOptionQuantity"] != DBNull.Value)
            {
              gift.GiftItemsQuorumQuantity = Convert.ToDecimal(reader["giftProductOptionQuantity"]);
            }
            if (reader["limitTimes"] != DBNull.Value)
            {
              gift.LimitTimes = Convert.ToInt32(reader["limitTimes"]);
            }
            if (reader["basketSelectionAndCount"] != DBNull.Value)
            {
              gift.BasketSelectionAndCount = Convert.ToString(reader["basketSelectionAndCount"]);
            }
            if (reader["giftSelectionAndCount"] != DBNull.Value)
            {
              gift.GiftSelectionAndCount = Convert.ToString(reader["giftSelectionAndCount"]);
            }
            // Rule, coupon and shopping-card values go into the nested objects of the new gift,
            // each only when its column is not DBNull.
            if (reader["useType"] != DBNull.Value)
            {
              gift.PromotionRule.UseType = Convert.ToInt32(reader["useType"]);
            }
            if (reader["promotionRuleUid"] != DBNull.Value)
            {
              gift.PromotionRule.Uid = Convert.ToInt64(reader["promotionRuleUid"]);
            }
            if (reader["forCustomer"] != DBNull.Value)
            {
              gift.PromotionRule.ForCustomer = Convert.ToInt32(reader["forCustomer"]);
            }
            if (reader["CronExpression"] != DBNull.Value)
            {
              gift.PromotionRule.CronExpression = Convert.ToString(reader["CronExpression"]);
            }
            if (reader["StartDateTime"] != DBNull.Value)
            {
              gift.PromotionRule.StartDateTime = Convert.ToDateTime(reader["StartDateTime"]);
            }
            if (reader["EndDateTime"] != DBNull.Value)
            {
              gift.PromotionRule.EndDateTime = Convert.ToDateTime(reader["EndDateTime"]);
            }
            if (reader["ExcludeDateTime"] != DBNull.Value)
            {
              gift.PromotionRule.ExcludeDateTime = Convert.ToString(reader["ExcludeDateTime"]);
            }
            if (reader["enjoyCustomerDiscount"] != DBNull.Value)
            {
              // Only a stored 1 counts as true; 0, 2 or any other number gives false.
              gift.PromotionRule.EnjoyCustomerDiscount = Convert.ToInt32(reader["enjoyCustomerDiscount"]) == 1 ? true : false;
            }
            if (reader["name"] != DBNull.Value)
            {
              gift.PromotionRule.Name = Convert.ToString(reader["name"]);
            }
            if (reader["paymethods"] != DBNull.Value)
            {
              gift.PromotionRule.Paymethods = Convert.ToString(reader["paymethods"]);
            }
            if (reader["modes"] != DBNull.Value)
            {
              // Comma-separated text: "1,2" becomes ["1", "2"], and an empty string yields a
              // single empty entry.
              gift.PromotionRule.Modes = Convert.ToString(reader["modes"]).Split(',').ToList();
            }
            if (reader["type"] != DBNull.Value)
            {
              // Type is fixed to PromotionGift and RealType keeps the stored text, which the query
              // already limits to that value.
              gift.PromotionRule.Type = "PromotionGift";
              gift.PromotionRule.RealType = Convert.ToString(reader["type"]);
            }
            if (reader["promotionCouponUid"] != DBNull.Value)
            {
              gift.PromotionCoupon.Uid = Convert.ToInt64(reader["promotionCouponUid"]);
            }
            if (reader["ShoppingCardRuleUid"] != DBNull.Value)
            {
              gift.ShoppingCardRule.Uid = Convert.ToInt64(reader["ShoppingCardRuleUid"]);
            }
            promotionGiftList.Add(gift);
          }
        }

        // Returns an empty list, not null, when nothing matches.
        return promotionGiftList;
      }
      catch (Exception e)
      {
        // Only the message is logged, then the exception propagates to the caller.
        PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(e.Message);
        throw e;
      }
    }

  }

}
