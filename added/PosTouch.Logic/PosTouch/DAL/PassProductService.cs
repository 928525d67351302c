using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// 次卡数据库操作服务 (held in no part; only what CustomerManagerEx calls, in the style of
    /// ShoppingCardRuleService).
    /// </summary>
    partial class PassProductService
    {
        /// <summary>
        /// 是否存在启用的次卡 (a NULL enable counts as enabled, as in ShoppingCardRuleService.IsExistsRule)
        /// </summary>
        internal static bool IsExistPassProduct()
        {
            bool retValue = false;
            var sql = "SELECT 1 FROM passProduct WHERE enable IS NULL OR enable = 1 LIMIT 1";
            try
            {
                retValue = DBHelper.GetScalar(sql) > 0;
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在次卡时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在次卡时失败（Exception）：" + ex.ToString());
            }
            return retValue;
        }

        /// <summary>
        /// The products (of the given ones) sold as a pass product the store has disabled
        /// (enable = 0): their pass product promotion links them to the pass product.
        /// </summary>
        internal static List<long> GetDisableSalePassProductUids(IEnumerable<long> productUids)
        {
            var result = new List<long>();
            var uids = productUids.ToList();
            if (!uids.Any()) return result;
            var parameters = uids.Select((uid, i) => new SQLiteParameter("@p" + i, uid)).ToArray();
            var sql = "SELECT DISTINCT ppp.productUid FROM PassProductPromotion ppp JOIN passProduct pp ON pp.uid = ppp.passproductUid WHERE pp.enable = 0 AND ppp.productUid IN ("
                + string.Join(",", parameters.Select(o => o.ParameterName)) + ")";
            try
            {
                var table = DBHelper.GetDataSet(sql, parameters);
                foreach (System.Data.DataRow row in table.Rows)
                {
                    result.Add(Convert.ToInt64(row[0]));
                }
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取停售次卡商品时失败：" + exSqlite.ToString());
            }
            return result;
        }
    }
}
