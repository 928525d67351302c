/*
 * Reads every row of the settlementruleselect table into SettlementRuleSelect objects, ordered by
 * priority with the highest first, so callers can use the list in order without sorting it again.
 */
using cn.dalrerio.peltalin.checkout.domain;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PosTouch.DAL
{
	internal partial class SettlementRuleSelectProvider
	{
		internal static System.Collections.Generic.IList<SettlementRuleSelect> QuerySettlementRuleSelects()
		{
			List<SettlementRuleSelect> list = new System.Collections.Generic.List<SettlementRuleSelect>();
			using (PeltaLin.Domain.Objects.DBThreadDataReader sQLiteDataReader = DBHelper.GetReader("select s.* from settlementruleselect as s order by s.priority desc", new System.Data.SQLite.SQLiteParameter[]
			{
				new System.Data.SQLite.SQLiteParameter()
			}))
			{
				while (sQLiteDataReader.Read())
				{
					// Only the two promotion columns are checked for DBNull. A NULL
					// promotionRuleName maps to null and a NULL promotionRuleUid maps to 0, so a 0
					// uid cannot be told apart from a stored 0. A NULL in uid or priority would
					// make Convert throw.
					cn.dalrerio.peltalin.checkout.domain.SettlementRuleSelect item = new cn.dalrerio.peltalin.checkout.domain.SettlementRuleSelect
					{
						Uid = System.Convert.ToInt64(sQLiteDataReader["uid"]),
						Priority = System.Convert.ToInt32(sQLiteDataReader["priority"]),
						DiscountName = System.Convert.ToString(sQLiteDataReader["discountName"]),
						DiscountType = System.Convert.ToString(sQLiteDataReader["discountType"]),
						PromotionRuleName = (((System.DBNull.Value != sQLiteDataReader["promotionRuleName"]) ? System.Convert.ToString(sQLiteDataReader["promotionRuleName"]) : null)),
						PromotionRuleUid = (((System.DBNull.Value != sQLiteDataReader["promotionRuleUid"]) ? System.Convert.ToInt64(sQLiteDataReader["promotionRuleUid"]) : 0L))
					};
					list.Add(item);
				}
			}
			return list;
		}
	}
}
