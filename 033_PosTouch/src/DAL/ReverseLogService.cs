/*
 * Records reverse-checkout entries in the reverseLog SQLite table through DBHelper and counts them
 * per cashier. Both methods log any exception and return a neutral value, false or 0, instead of
 * throwing, so callers cannot tell a database failure from a missing or empty result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PosTouch.DAL
{
    /// <summary>
    /// 反结账日志数据操作
    /// </summary>
    class ReverseLogService
    {
        /// <summary>
        /// 增加一条反结账日志
        /// </summary>
        /// <param name="reverseLog">反结账日志</param>
        /// <returns>是否添加成功</returns>
        public static bool AddReverseLog(ReverseLog reverseLog)
        {
            bool result = false;
            string TSQL = "INSERT INTO reverseLog (ticketUId, cashierUId, reverseTime, remark) VALUES (@ticketUId, @cashierUId, @reverseTime, @remark)";
            try
            {
                System.Data.SQLite.SQLiteParameter[] parameters = new System.Data.SQLite.SQLiteParameter[] { 
                        new System.Data.SQLite.SQLiteParameter("@ticketUId", reverseLog.TicketUId),
                        new System.Data.SQLite.SQLiteParameter("@cashierUId", reverseLog.CashierUId), 
                        new System.Data.SQLite.SQLiteParameter("@reverseTime", reverseLog.ReverseTime), 
                        new System.Data.SQLite.SQLiteParameter("@remark", reverseLog.Remark)
                    };
                // True only when the INSERT affected a row; any failure is logged below and leaves
                // false.
                result = DBHelper.ExecuteCommand(TSQL, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增反结账日志：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 获取收银员在指定时间范围内的反结账单数
        /// </summary>
        /// <param name="cashierUId">收银员内码</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public static int GetReverseLog(long cashierUId, DateTime startTime, DateTime endTime)
        {
            int result = 0;
            // Both bounds are inclusive, so an entry whose reverseTime equals startTime or endTime
            // is counted.
            string TSQL = "SELECT COUNT(*) FROM reverseLog WHERE cashierUId = @cashierUId AND reverseTime >= @startTime and reverseTime <= @endTime";
            try
            {
                System.Data.SQLite.SQLiteParameter[] parameters = new System.Data.SQLite.SQLiteParameter[] { 
                        new System.Data.SQLite.SQLiteParameter("@cashierUId", cashierUId),
                        new System.Data.SQLite.SQLiteParameter("@startTime", startTime), 
                        new System.Data.SQLite.SQLiteParameter("@endTime", endTime)
                    };
                // The count comes straight from GetScalar; on error result stays 0, the same value
                // as a cashier with no entries in the range.
                result = DBHelper.GetScalar(TSQL, parameters);                
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取收银员反结账单数出错：" + ex.ToString());
            }
            return result;
        }
    }
}
