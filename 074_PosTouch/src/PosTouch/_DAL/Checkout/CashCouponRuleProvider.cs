/*
 * Reads every row of the cashcouponrule table through the shared PosTouchDataAccessAdapter
 * instance and copies each row, column by column, into a new CashCouponRule. The rules are
 * returned as a list in the order the rows come back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SQLite;

using cn.dalrerio.peltalin.checkout.domain;
using cn.dalrerio.peltalin.checkout.util;
using cn.dalrerio.peltalin.checkout.data.access;

namespace PosTouch._DAL.Checkout
{
	public class CashCouponRuleProvider
	{
		public static IList<CashCouponRule> getCashCouponRules(int? userId ,DateTime? now , long? uid )
		{
				// The query has no where clause, so the list gets one rule per table row, and an
				// empty table gives an empty list rather than null.
				var dt = PosTouchDataAccessAdapter.Instance.queryDataTable("select * from cashcouponrule");
				
				IList<CashCouponRule> cashCouponRuleList = new List<CashCouponRule>();
				foreach(Row row in dt.Rows)
				{
					CashCouponRule cashCouponRule = new CashCouponRule();
					cashCouponRule.AvailableEndTime = row.getValue("avaliableEndTime").convertToDateTime();
					cashCouponRule.AvailableBeginTime = row.getValue("avaliableBeginTime").convertToDateTime();
					cashCouponRule.CashAmount = row.getValue("CashAmount").convertToDecimal();
					cashCouponRule.Description = row.getValue("Description").convertToString();
					cashCouponRule.Enable = row.getValue("Enable").convertToInteger();
					cashCouponRule.EndDatetime = row.getValue("EndDatetime").convertToDateTime();
					cashCouponRule.PromotionProductSelectionRuleUid = row.getValue("PromotionProductSelectionRuleUid").convertToLong();                   
					cashCouponRule.StackableQuantity = row.getValue("StackableQuantity").convertToInteger();
					cashCouponRule.StartDatetime = row.getValue("StartDatetime").convertToDateTime();
					// Uid is the only field reduced to a plain long: if the conversion yields
					// null, GetValueOrDefault stores 0, so a missing Uid can't be told apart from
					// a real 0.
					cashCouponRule.Uid = row.getValue("Uid").convertToLong().GetValueOrDefault(); 
					cashCouponRule.Name = row.getValue("Name").convertToString();
					cashCouponRuleList.Add(cashCouponRule);
				}
				return cashCouponRuleList;
		}
	}
}
