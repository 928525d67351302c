/*
 * Loads settlement rules from the local SQLite table. For one specific parent account, it also
 * appends a fixed extra rule that is not stored in the table. QuerySettlementRules reads the whole
 * table first and only then calls getParentUserId, so when the extra rule is added it is always
 * last in the list.
 */
using cn.dalrerio.peltalin.checkout.domain;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PosTouch.DAL
{
	internal class SettlementRuleProvider
	{
		internal static System.Collections.Generic.IList<SettlementRule> QuerySettlementRules(int? userId)
		{
			List<SettlementRule> list = new System.Collections.Generic.List<SettlementRule>();
			using (var sQLiteDataReader = DBHelper.GetReader("select s.* from settlementrule as s", new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter()
			}))
			{
				while (sQLiteDataReader.Read())
				{
					cn.dalrerio.peltalin.checkout.domain.SettlementRule item = new cn.dalrerio.peltalin.checkout.domain.SettlementRule
					{
						Uid = System.Convert.ToInt64(sQLiteDataReader["uid"]),
						DiscountName = System.Convert.ToString(sQLiteDataReader["discountName"]),
						DiscountType = System.Convert.ToString(sQLiteDataReader["discountType"])
					};
					list.Add(item);
				}
			}
			// A null userId becomes 0 here. getParentUserId falls back to the id itself when no
			// parent is found, so the extra rule is added for child users of 4174835 and also for
			// user 4174835 itself when it has no parent.
			if (SettlementRuleProvider.getParentUserId(userId.GetValueOrDefault()) == new List<int>
			{
				4174835
			}[0])
			{
				SettlementRule settlementRule = new SettlementRule
				{
					Uid = 1000060001L,
					DiscountName = "DQ定制换购",
					DiscountType = "PromotionProductRedemption"
				};
				list.Add(settlementRule);
			}
			return list;
		}

		private static int getParentUserId(int userId)
		{
			using (var reader = DBHelper.GetReader("select parentUserId from UserView where userId = @userId", new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter("@userId", userId)
			}))
			{
				// A missing row and a NULL parentUserId both fall through to returning userId
				// unchanged.
				if (reader.Read() && System.DBNull.Value != reader["parentUserId"])
				{
					return Convert.ToInt32(reader["parentUserId"]);
				}
			}
			return userId;
		}
	}
}
