/*
 * Reads single-item combo promotions from the local SQLite database in two steps.
 * QueryPromotionComboGroup loads enabled PromotionCombo rules joined with their combo groups,
 * optionally filtered by time window and coupon. LoadPromotionComboGroup then maps each row to a
 * PromotionComboGroup. A caller passes a group's uid to QueryPromotionCombo, whose loader
 * LoadPromotionCombo gathers that group's combo items into option packages. Both loaders log the
 * exception message and rethrow on any failure.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.checkout.domain;
using System.Data.SQLite;

namespace PosTouch.DAL
{
  /// <summary>
  /// 单品套餐
  /// </summary>
  class PromotionComboProvider
  {
    /// <summary>
    /// 根据条件查询套餐分组
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="now"></param>
    /// <param name="promotionCouponUid"></param>
    /// <returns></returns>
    internal static IList<PromotionComboGroup> QueryPromotionComboGroup(int? userId, DateTime? now, long? promotionCouponUid)
    {
      List<SQLiteParameter> sqliteParam = new List<SQLiteParameter>();

      string sqlSafe = "select pcg.promotionRuleUid, pcg.uid as promotionComboGroupUid, pcg.comboPrice, pcg.comboName ";
      sqlSafe += ", pr.cronExpression,pr.excludeDateTime, pr.promotionCouponUid, pr.forCustomer,pr.startdatetime,pr.enddatetime,pr.shoppingCardRuleUid,pr.useType,pr.name,pr.paymethods,pr.modes,pr.type ";
      sqlSafe += "from promotionrule pr inner join promotionComboGroup pcg on pr.uid = pcg.promotionRuleUid ";
      // Only enabled rules of type PromotionCombo are matched. The inner join drops rules that
      // have no combo group.
      sqlSafe += "where pr.type in ('PromotionCombo') and pr.`enable` = 1 ";
      // Leaving now null skips the date window entirely. When it is given, one text-formatted
      // @NowDate is bound and checked against both the start and the end.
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

      // The most expensive combos come first; prices 18, 30 and 25 come back as 30, 25, 18.
      sqlSafe += "order by pcg.comboPrice desc";
      return LoadPromotionComboGroup(sqlSafe, sqliteParam,userId);
    }

    private static IList<PromotionComboGroup> LoadPromotionComboGroup(string sqlSafe, List<SQLiteParameter> param,int? userId)
    {
      List<PromotionComboGroup> promotionGiftList = new List<PromotionComboGroup>();
      try
      {
        using (SQLiteDataReader reader = DBHelper.GetReader(sqlSafe, param.ToArray()))
        {
          while (reader.Read())
          {
            // Unlike the other columns, the group uid is converted without a DBNull check. A null
            // there makes Convert.ToInt64 throw, which the catch below logs and rethrows.
            PromotionComboGroup combo = new PromotionComboGroup();
            combo.Uid = Convert.ToInt64(reader["promotionComboGroupUid"]);
            if (reader["comboPrice"] != DBNull.Value)
            {
              combo.ComboPrice = Convert.ToDecimal(reader["comboPrice"]);
            }
            if (reader["comboName"] != DBNull.Value)
            {
              combo.ComboName = (reader["comboName"]).ToString();
            }
            if (reader["promotionRuleUid"] != DBNull.Value)
            {
              combo.PromotionRule.Uid = Convert.ToInt64(reader["promotionRuleUid"]);
            }
            if (reader["useType"] != DBNull.Value)
            {
              combo.PromotionRule.UseType = Convert.ToInt32(reader["useType"]);
            }
            if (reader["CronExpression"] != DBNull.Value)
            {
              combo.PromotionRule.CronExpression = Convert.ToString(reader["CronExpression"]);
            }
            if (reader["StartDateTime"] != DBNull.Value)
            {
              combo.PromotionRule.StartDateTime = Convert.ToDateTime(reader["StartDateTime"]);
            }
            if (reader["EndDateTime"] != DBNull.Value)
            {
              combo.PromotionRule.EndDateTime = Convert.ToDateTime(reader["EndDateTime"]);
            }
            if (reader["ExcludeDateTime"] != DBNull.Value)
            {
              combo.PromotionRule.ExcludeDateTime = Convert.ToString(reader["ExcludeDateTime"]);
            }           
            if (reader["forCustomer"] != DBNull.Value)
            {
              combo.PromotionRule.ForCustomer = Convert.ToInt32(reader["forCustomer"]);
            }
            if (reader["name"] != DBNull.Value)
            {
              combo.PromotionRule.Name = Convert.ToString(reader["name"]);
            }
            if (reader["paymethods"] != DBNull.Value)
            {
              combo.PromotionRule.Paymethods = Convert.ToString(reader["paymethods"]);
            }
            if (reader["modes"] != DBNull.Value)
            {
              combo.PromotionRule.Modes = Convert.ToString(reader["modes"]).Split(',').ToList();
            }
            // Type is fixed to PromotionCombo while RealType keeps the stored text, which the
            // query already limits to that same name.
            if (reader["type"] != DBNull.Value)
            {
              combo.PromotionRule.Type = "PromotionCombo";
              combo.PromotionRule.RealType = Convert.ToString(reader["type"]);
            }
         
            if (reader["promotionCouponUid"] != DBNull.Value)
            {
              combo.PromotionCoupon.Uid = Convert.ToInt64(reader["promotionCouponUid"]);
            }
            if (reader["ShoppingCardRuleUid"] != DBNull.Value)
            {
              combo.ShoppingCardRule.Uid = Convert.ToInt64(reader["ShoppingCardRuleUid"]);
            }
            promotionGiftList.Add(combo);
          }
        }

        return promotionGiftList;
      }
      catch (Exception e)
      {
        // Only the message is logged here, without the stack trace, before the exception is
        // rethrown.
        PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(e.Message);
        throw e;
      }
    }

    /// <summary>
    /// 根据套餐分组查询套餐
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="promotionComboGroupUid"></param>
    /// <returns></returns>
    internal static IList<PromotionOptionPackage> QueryPromotionCombo(int? userId, long promotionComboGroupUid)
    {
      List<SQLiteParameter> sqliteParam = new List<SQLiteParameter>();

      // The left join keeps combo items that belong to no option package. For those rows
      // packageUid and packageOptionQuantity come back null.
      string sqlSafe = "select pc.productUid, pc.productQuantity, pc.additionMoney, pop.optionQuantity as packageOptionQuantity, pop.uid as packageUid ";
      sqlSafe += "from promotioncombo pc left join promotionoptionpackage pop on pc.promotionOptionPackageUid = pop.uid ";
      // SQLite sorts nulls first in ascending order, so items without a package come before
      // packaged ones, and packages then follow packageOrder.
      sqlSafe += "where pc.promotionComboGroupUid = @promotionComboGroupUid order by pop.packageOrder asc";

      sqliteParam.Add(new SQLiteParameter("@promotionComboGroupUid", promotionComboGroupUid));

      return LoadPromotionCombo(sqlSafe, sqliteParam, userId);
    }

    private static IList<PromotionOptionPackage> LoadPromotionCombo(string sqlSafe, List<SQLiteParameter> param, int? userId)
    {
      // The list keeps packages in first-seen order, which follows the packageOrder sort. The
      // dictionary only finds an existing package by uid, so later rows of the same package join
      // it.
      List<PromotionOptionPackage> promotionOptionPackageList = new List<PromotionOptionPackage>();
      Dictionary<long, PromotionOptionPackage> promotionOptionPackageDict = new Dictionary<long, PromotionOptionPackage>();

      try
      {
        using (SQLiteDataReader reader = DBHelper.GetReader(sqlSafe, param.ToArray()))
        {
          while (reader.Read())
          {
            // Stays 0 when the row has no package, which sends it to the standalone branch below.
            long packageUid = 0;
            if (reader["packageUid"] != DBNull.Value)
            {
              packageUid = Convert.ToInt64(reader["packageUid"]);
            }
            PromotionOptionPackage pPromotionOptionPackage = null;
            // A positive uid reuses the package created by its first row, so OptionQuantity is
            // taken from that first row only.
            if (packageUid > 0)
            {
              if (!promotionOptionPackageDict.TryGetValue(packageUid, out pPromotionOptionPackage))
              {
                pPromotionOptionPackage = new PromotionOptionPackage();
                pPromotionOptionPackage.Uid = packageUid;
                if (reader["packageOptionQuantity"] != DBNull.Value)
                {
                  pPromotionOptionPackage.OptionQuantity = Convert.ToDecimal(reader["packageOptionQuantity"]);
                }
                promotionOptionPackageDict[packageUid] = pPromotionOptionPackage;
                promotionOptionPackageList.Add(pPromotionOptionPackage);
              }
            }
            else
            {
              // A row without a positive package uid gets its own package holding just this item,
              // with OptionQuantity 1. Rows (A, package 5), (B, package 5), (C, no package) give
              // [package 0 {C}, package 5 {A, B}].
              pPromotionOptionPackage = new PromotionOptionPackage();
              pPromotionOptionPackage.Uid = packageUid;
              pPromotionOptionPackage.OptionQuantity = (decimal)1;
              promotionOptionPackageList.Add(pPromotionOptionPackage);
            }




            // Each row yields exactly one PromotionCombo. It is tagged with its package uid (0
            // when standalone) and added to the package chosen above.
            PromotionCombo pPromotionCombo = new PromotionCombo();
            pPromotionCombo.PromotionOptionPackageUid = packageUid;
            if (reader["productUid"] != DBNull.Value)
            {
              pPromotionCombo.ProductUid = Convert.ToInt64(reader["productUid"]);
            }
            if (reader["productQuantity"] != DBNull.Value)
            {
              pPromotionCombo.ProductQuantity = Convert.ToDecimal(reader["productQuantity"]);
            }

            if (reader["additionMoney"] != DBNull.Value)
            {
              pPromotionCombo.AdditionMoney = Convert.ToDecimal(reader["additionMoney"]);
            }

            pPromotionOptionPackage.PromotionCombos.Add(pPromotionCombo);

          }

        }

        // Empty when the group has no combo rows.
        return promotionOptionPackageList;
      }
      catch (Exception e)
      {
        PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(e.Message);
        throw e;
      }
    }
  }
}
