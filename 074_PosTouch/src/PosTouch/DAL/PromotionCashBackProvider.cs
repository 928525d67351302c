/*
 * Loads enabled cash-back promotion tiers from the local SQLite database for the checkout.
 * QueryPromotionCashBacks builds a parameterised join of promotionrule and promotionCashBack,
 * appending the time-window and coupon filters only when those arguments are given. It then hands
 * the SQL and its parameters to LoadPromotionCashBacks. The loader turns each result row into one
 * PromotionCashBack, copying only non-null columns, and returns the objects in query order. Any
 * failure is logged and rethrown to the caller.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.domain;
using System.Data.SQLite;

namespace PosTouch.DAL
{
  class PromotionCashBackProvider
  {
    /// <summary>
    /// 根据条件查询满额返现促销规则
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="now"></param>
    /// <param name="promotionCouponUid"></param>
    /// <returns></returns>
    internal static IList<PromotionCashBack> QueryPromotionCashBacks(int? userId, DateTime? now, long? promotionCouponUid)
    {
      // Each optional filter below appends its placeholder to the SQL and its value to this list
      // together. The two must stay paired, since the loader binds this list as it stands.
      List<SQLiteParameter> sqliteParam = new List<SQLiteParameter>();

      string sqlSafe = "select pcb.promotionRuleUid, pcb.uid as promotionCashBackUid, pcb.requireAmount, pcb.backAmount,pcb.promotionProductSelectionRuleUid,pcb.stackableQuantity ";
      sqlSafe += ",pr.cronExpression,pr.excludeDateTime,pr.promotionCouponUid,pr.enjoyCustomerDiscount,pr.forCustomer,pr.startdatetime,pr.enddatetime,pr.shoppingCardRuleUid,pr.useType,pr.name,pr.paymethods,pr.modes,pr.type ";
      sqlSafe += "from promotionrule pr inner join promotionCashBack pcb on pcb.promotionRuleUid = pr.uid ";
      // Both rule types are loaded here. The loader later gives them one Type and keeps the stored
      // one in RealType. Disabled rules are never returned.
      sqlSafe += "where pr.type in ('PromotionCashBack', 'PrivilegeCardCashBack') and pr.`enable` = 1 ";
      // With now null the rule dates are not checked at all, so expired and future rules are
      // returned too. Otherwise one @NowDate, sent as text with a single fractional-second digit,
      // is compared against both startDatetime and endDatetime.
      if (now != null)
      {
        sqlSafe += "and pr.startDatetime <= @NowDate and pr.endDatetime >= @NowDate ";
        sqliteParam.Add(new SQLiteParameter("@NowDate", now.Value.ToString("yyyy-MM-dd HH:mm:ss.f")));
      }

      // A null coupon uid adds no filter, so coupon-bound and general rules alike are returned. A
      // value keeps only the rules of that coupon.
      if (promotionCouponUid != null)
      {
        sqlSafe += "and pr.promotionCouponUid = @PromotionCouponUid ";
        sqliteParam.Add(new SQLiteParameter("@PromotionCouponUid", promotionCouponUid));
      }
      // Highest threshold comes first. Tiers requiring 300, 200 and 100 come back as 300, 200,
      // 100, so the first tier an amount reaches while scanning the list is the largest one.
      sqlSafe += "order by pcb.requireAmount desc ";//多个阶梯返现促销时，应满足客户利益最大化的原则。
      return LoadPromotionCashBacks(sqlSafe, sqliteParam);
    }
    /// <summary>
    /// 根据条件查询满额返现促销规则
    /// </summary>
    /// <param name="sqlSafe"></param>
    /// <param name="param"></param>
    /// <returns></returns>
    private static IList<PromotionCashBack> LoadPromotionCashBacks(String sqlSafe, List<SQLiteParameter> param)
    {
      // Stays empty, not null, when no rows match.
      IList<PromotionCashBack> promotionCashBackList = new List<PromotionCashBack>();
      try
      {
        // The using block closes the reader even when a conversion below throws.
        using (SQLiteDataReader reader = DBHelper.GetReader(sqlSafe, param.ToArray()))
        {
          while (reader.Read())
          {
            PromotionCashBack promotionCashBack = new PromotionCashBack();
            // Every column is copied only when it is not DBNull, so a null leaves the property at
            // the value the new object starts with. The rule, coupon and shopping-card values are
            // written into the nested objects of this new instance.
            if (reader["backAmount"] != DBNull.Value)
            {
              promotionCashBack.BackAmount = Convert.ToDecimal(reader["backAmount"]);
            }
            if (reader["promotionRuleUid"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.Uid = Convert.ToInt64(reader["promotionRuleUid"]);
            }
            if (reader["requireAmount"] != DBNull.Value)
            {
              promotionCashBack.RequireAmount = Convert.ToDecimal(reader["requireAmount"]);
            }
            if (reader["promotionCashBackUid"] != DBNull.Value)
            {
              promotionCashBack.Uid = Convert.ToInt64(reader["promotionCashBackUid"]);
            }
            if (reader["promotionProductSelectionRuleUid"] != DBNull.Value)
            {
              promotionCashBack.PromotionProductSelectionRuleUid = Convert.ToInt64(reader["promotionProductSelectionRuleUid"]);
            }
            if (reader["stackableQuantity"] != DBNull.Value)
            {
              promotionCashBack.StackableQuantity = Convert.ToInt32(reader["stackableQuantity"]);
            }
            if (reader["enjoyCustomerDiscount"] != DBNull.Value)
            {

              // Any positive stored value counts as true; zero or a negative value gives false.
              promotionCashBack.PromotionRule.EnjoyCustomerDiscount = Convert.ToInt32(reader["enjoyCustomerDiscount"]) > 0;
            }

            if (reader["useType"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.UseType = Convert.ToInt32(reader["useType"]);
            }
            if (reader["name"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.Name = Convert.ToString(reader["name"]);
            }
            if (reader["forCustomer"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.ForCustomer = Convert.ToInt32(reader["forCustomer"]);
            }
            if (reader["CronExpression"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.CronExpression = Convert.ToString(reader["CronExpression"]);
            }
            if (reader["StartDateTime"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.StartDateTime = Convert.ToDateTime(reader["StartDateTime"]);
            }
            if (reader["EndDateTime"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.EndDateTime = Convert.ToDateTime(reader["EndDateTime"]);
            }
            if (reader["ExcludeDateTime"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.ExcludeDateTime = Convert.ToString(reader["ExcludeDateTime"]);
            }
            if (reader["paymethods"] != DBNull.Value)
            {
              promotionCashBack.PromotionRule.Paymethods = Convert.ToString(reader["paymethods"]);
            }
            if (reader["modes"] != DBNull.Value)
            {
              // Stored as comma-separated text: "1,2" becomes ["1", "2"], and an empty string
              // becomes a list with one empty entry.
              promotionCashBack.PromotionRule.Modes = Convert.ToString(reader["modes"]).Split(',').ToList();
            }
            if (reader["type"] != DBNull.Value)
            {
              // Type is set to PromotionCashBack for both queried kinds, so callers can treat them
              // alike. RealType keeps whether the row was PromotionCashBack or
              // PrivilegeCardCashBack.
              promotionCashBack.PromotionRule.Type = "PromotionCashBack";
              promotionCashBack.PromotionRule.RealType = Convert.ToString(reader["type"]);
            }
            if (reader["promotionCouponUid"] != DBNull.Value)
            {
              promotionCashBack.PromotionCoupon.Uid = Convert.ToInt64(reader["promotionCouponUid"]);
            }
            if (reader["ShoppingCardRuleUid"] != DBNull.Value)
            {
              promotionCashBack.ShoppingCardRule.Uid = Convert.ToInt64(reader["ShoppingCardRuleUid"]);
            }
            promotionCashBackList.Add(promotionCashBack);
          }
        }
        return promotionCashBackList;
      }
      catch (Exception e)
      {
        // The full exception text, stack included, is logged before the exception propagates, so
        // callers still see the failure.
        PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(e.ToString());
        throw e;
      }
    }
  }
}
