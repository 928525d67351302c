/*
 * Looks up one enabled promotion rule by uid with a parameterized query. getPromotionRule builds
 * the SQL and its parameter list, and LoadPromotionRule runs it through DBHelper.
 * LoadPromotionRule maps each row into a PromotionRule and returns only the first one found, or
 * null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SQLite;
using PosTouch.DAL;

using cn.dalrerio.peltalin.checkout.domain;

namespace PosTouch._DAL.Checkout
{
	public class PromotionProvider
	{
		public static PromotionRule getPromotionRule(int? userId, long uid )
		{
		
			var param = new List<SQLiteParameter>(); 
			string sqlSafe = "select pr.uid as promotionRuleUid,pr.useType as promotionRuleUseType,pr.name as promotionRuleName,pr.type as promotionRuleType "
						   + "from promotionrule pr "
						   + "where pr.enable = 1 and pr.uid = @Uid ";
			// The uid is bound as @Uid instead of being pasted into the SQL text, so the value is
			// never parsed as SQL.
			param.Add(new SQLiteParameter("@Uid",uid));
			return LoadPromotionRule( sqlSafe,param );
		}

		private static PromotionRule LoadPromotionRule( string sqlSafe , List<SQLiteParameter> param )
		{
			var promotionRuleSet = new List<PromotionRule>();

			// The using block disposes the reader even if a conversion below throws.
			using (var dr = DBHelper.GetReader(sqlSafe, param.ToArray()))
			{
				while (dr.Read())
				{
					var promotionRule = new PromotionRule();	
			
							// A DBNull column is skipped, so that property keeps whatever default
							// a new PromotionRule has.
							if(DBNull.Value != dr[ "promotionRuleUid" ])
							{
								promotionRule.Uid = Convert.ToInt64(dr[ "promotionRuleUid" ]); 	
							}  
				
							if(DBNull.Value != dr[ "promotionRuleType" ])
							{
								promotionRule.Type = Convert.ToString(dr[ "promotionRuleType" ]); 	
							}  
				
							if(DBNull.Value != dr[ "promotionRuleName" ])
							{
								promotionRule.Name = Convert.ToString(dr[ "promotionRuleName" ]); 	
							}  
				
							if(DBNull.Value != dr[ "promotionRuleUseType" ])
							{
								promotionRule.UseType = Convert.ToInt32(dr[ "promotionRuleUseType" ]); 	
							}  

					promotionRuleSet.Add(promotionRule);
				}
			}

			// A uid with no enabled rule gives null, and if several rows match, only the first is
			// returned.
			return promotionRuleSet.FirstOrDefault();
		}
	}
}
