using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// The raw materials of processed products by dining mode (caseProductItem rows with a
    /// diningMode): a takeaway or delivery sale takes the materials of its own mode when the product
    /// has any. Like its sibling CaseProductItemForRetailService, a failed read is logged and gives
    /// what was read.
    /// </summary>
    internal static class CaseProductItemService
    {
        /// <summary>Whether the product has raw materials listed for the dining mode.</summary>
        public static bool ExistsCaseProductItem(long caseProductUid, int diningMode)
        {
            try
            {
                return DBHelper.GetScalar("SELECT COUNT(*) FROM caseProductItem WHERE caseProductUid = @uid AND diningMode = @mode", 0,
                    new SQLiteParameter("@uid", caseProductUid), new SQLiteParameter("@mode", diningMode)) > 0;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品用餐方式加工原材料失败：" + ex.ToString());
                return false;
            }
        }

        /// <summary>The raw materials listed for the dining mode, by processed product uid.</summary>
        public static Dictionary<long, List<CaseProductItem>> GetCaseProductItemDict(int diningMode)
        {
            var result = new Dictionary<long, List<CaseProductItem>>();
            try
            {
                using (var reader = DBHelper.GetReader("SELECT uid, caseProductUid, caseItemProductUid, caseItemProductQuantity, caseItemProductUnitUid, caseProductUnitUid, diningMode " +
                    "FROM caseProductItem WHERE diningMode = @mode", new SQLiteParameter("@mode", diningMode)))
                {
                    while (reader.Read())
                    {
                        var item = new CaseProductItem
                        {
                            uid = Convert.ToInt64(reader["uid"]),
                            caseProductUid = Convert.ToInt64(reader["caseProductUid"]),
                            caseItemProductUid = Convert.ToInt64(reader["caseItemProductUid"]),
                            caseItemProductQuantity = Convert.ToDecimal(reader["caseItemProductQuantity"]),
                            caseItemProductUnitUid = reader["caseItemProductUnitUid"] == DBNull.Value ? 0L : Convert.ToInt64(reader["caseItemProductUnitUid"]),
                            caseProductUnitUid = reader["caseProductUnitUid"] == DBNull.Value ? 0L : Convert.ToInt64(reader["caseProductUnitUid"]),
                            DiningMode = diningMode
                        };
                        List<CaseProductItem> items;
                        if (!result.TryGetValue(item.caseProductUid, out items))
                        {
                            result[item.caseProductUid] = items = new List<CaseProductItem>();
                        }
                        items.Add(item);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取用餐方式加工原材料失败：" + ex.ToString());
            }
            return result;
        }
    }
}
