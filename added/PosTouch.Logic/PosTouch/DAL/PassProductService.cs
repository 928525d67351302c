using System;

using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// 次卡数据库操作服务 (held in no part; only what CustomerManagerEx calls, in the style of
    /// ShoppingCardRuleService).
    /// </summary>
    class PassProductService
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
    }
}
