/*
 * Loads shopping-card rules, either all of them or the one whose uid is given, each with the
 * promotion rule linked to it. getShoppingCardRules builds the SQL and parameters, and
 * LoadPromotionCoupons reads them through DBHelper. LoadPromotionCoupons fills one
 * ShoppingCardRule per result row, including its nested PromotionRule.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PosTouch.DAL;

using cn.dalrerio.peltalin.checkout.domain;

namespace PosTouch._DAL.Checkout
{
	public class ShoppingCardRuleProvider
	{
		public static IList<ShoppingCardRule> getShoppingCardRules(int? userId ,DateTime? now , long? uid )
		{
		
			var param = new List<SQLiteParameter>(); 
			string sqlSafe =  "select sr.* ";
			// The promotion rule columns are aliased so they don't clash with sr.uid, sr.name and
			// the other card-rule columns read below.
			sqlSafe += ",pr.uid as promotionRuleUid,pr.useType as promotionRuleUseType,pr.name as promotionRuleName,pr.type as promotionRuleType ";
			// Because this is a left join, a card rule with no promotion rule still returns a row,
			// with the promotion columns null. A card rule referenced by two promotion rules
			// returns two rows and so appears twice in the list.
			sqlSafe += "from shoppingcardrule sr left join promotionrule pr on sr.uid = pr.shoppingCardRuleUid ";

			// With uid null no filter is added, so every card rule is returned. For example, uid 5
			// adds "where sr.uid = @Uid" bound to 5.
			if(uid != null)
			{
				sqlSafe += "where sr.uid = @Uid ";
				param.Add(new SQLiteParameter("@Uid",uid));
			}


			return LoadPromotionCoupons( sqlSafe,param );
		}

		private static IList<ShoppingCardRule> LoadPromotionCoupons( string sqlSafe , List<SQLiteParameter> param )
		{
			var promotionCouponBaseSet = new List<ShoppingCardRule>();

			using (var dr = DBHelper.GetReader(sqlSafe, param.ToArray()))
			{
				while (dr.Read())
				{
					var promotionCouponBase = new ShoppingCardRule();	
			
							if(DBNull.Value != dr[ "uid" ])
							{
								promotionCouponBase.Uid = Convert.ToInt64(dr[ "uid" ]); 	
							}  
				
							if(DBNull.Value != dr[ "name" ])
							{
								promotionCouponBase.Name = Convert.ToString(dr[ "name" ]); 	
							}  
				
							if(DBNull.Value != dr[ "durationInDays" ])
							{
								promotionCouponBase.DurationInDays = Convert.ToInt32(dr[ "durationInDays" ]); 	
							}  
				
							if(DBNull.Value != dr[ "enable" ])
							{
								promotionCouponBase.Enable = Convert.ToInt32(dr[ "enable" ]); 	
							}  

							// These four checks stay false for a card rule with no matching
							// promotion rule, so the nested PromotionRule keeps its default
							// values.
							if(DBNull.Value != dr[ "promotionRuleUid" ])
							{
								promotionCouponBase.PromotionRule.Uid = Convert.ToInt64(dr[ "promotionRuleUid" ]); 	
							}  
				
							if(DBNull.Value != dr[ "promotionRuleType" ])
							{
								promotionCouponBase.PromotionRule.Type = Convert.ToString(dr[ "promotionRuleType" ]); 	
							}  
				
							if(DBNull.Value != dr[ "promotionRuleName" ])
							{
								promotionCouponBase.PromotionRule.Name = Convert.ToString(dr[ "promotionRuleName" ]); 	
							}  
				
							if(DBNull.Value != dr[ "promotionRuleUseType" ])
							{
								promotionCouponBase.PromotionRule.UseType = Convert.ToInt32(dr[ "promotionRuleUseType" ]); 	
							}  

					promotionCouponBaseSet.Add(promotionCouponBase);
				}
			}
			// The list may be empty, but it is never null.
			return promotionCouponBaseSet;
		}
	}
}
