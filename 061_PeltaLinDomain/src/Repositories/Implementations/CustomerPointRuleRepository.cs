/*
 * Reads the single customer-point rule row and decides from its limit fields whether points can be
 * exchanged right now, building a message that describes the allowed window. EnableExchangeDate
 * calls GetCustomerPointRule on each check, so every answer reflects the rule as stored at that
 * moment.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 积分兑换规则 获取 + 计算
    /// </summary>
    public class CustomerPointRuleRepository : ICustomerPointRuleRepository
    {
        /// <summary>
        /// 获取积分设置
        /// </summary>
        /// <returns></returns>
        public CustomerPointRule GetCustomerPointRule()
        {
            string sql = "SELECT * FROM CustomerPointRule limit 1";

            try
            {
                DataTable dataTable;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.DBSecondary, 1000))
                {
                    dataTable = conn.GetDataTable(sql);
                }
                var obj = dataTable.FirstOrDefault(row => CustomerPointRule.Create(row));
                return obj;
            }
            catch (Exception e)
            { 
                // Any failure yields null, which EnableExchangeDate treats as no restriction.
                LoggerFactory.GetLogger().ErrorAsync("获取所有店铺的积分制度失败：" + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取是否可使用积分
        /// </summary>
        /// <returns></returns>
        public bool EnableExchangeDate(out string msg)
        {
            msg = "当前时间不可兑换\r\n兑换时间为：";
            var obj = GetCustomerPointRule();
            // No rule, a disabled limit or an empty limitDate all allow exchange.
            if (obj == null) return true;
            if (obj.enableLimitDate != 1 || string.IsNullOrEmpty(obj.limitDate)) { return true; }
            var now = DateTime.Now;
            if (obj.limitDateType != null && obj.limitDateType == 1)
            {
                // Type 1 holds a range written as start~end, and anything that does not split into
                // exactly two parts allows exchange. Errors from Convert.ToDateTime are not caught
                // here and reach the caller.
                var arr = obj.limitDate.Split('~');
                if (arr.Length != 2) { return true; }
                var startDate = Convert.ToDateTime(arr[0]);
                var endDate = Convert.ToDateTime(arr[1]);
                msg = msg + startDate.ToString("yyyy-MM-dd") + "~" + endDate.ToString("yyyy-MM-dd");
                // A date-only end value covers the whole of its last day.
                if (endDate.TimeOfDay == TimeSpan.Zero) { endDate = endDate.AddDays(1).AddTicks(-1); }
                return now >= startDate && now <= endDate;
            }
            else if (obj.limitDateType != null && obj.limitDateType == 2)
            {
                var day = now.Day;
                // Type 2 lists days of the month separated by commas, and they are compared as
                // text with the unpadded day number, e.g. 5 matches on the fifth.
                var arr = obj.limitDate.Split(',').ToList();
                msg = msg + "每月" + obj.limitDate + "号";
                if (arr == null) { return true; }
                return arr.Contains(day.ToString());
            }
            else if (obj.limitDateType != null && obj.limitDateType == 3)
            {
                // Type 3 lists weekdays 1 to 7 with Monday as 1. DayOfWeek gives Sunday as 0, so
                // it is moved to 7 to fit that scheme; for example, 1,7 allows Monday and Sunday.
                var week = (int)now.DayOfWeek;
                if (week == 0) { week = 7; }//sunday=0
                var arr = obj.limitDate.Split(',').ToList();

                string[] mapping = { "星期一", "星期二", "星期三", "星期四", "星期五", "星期六", "星期日" };
                msg = msg + "每周";
                if (arr != null && arr.Any())
                {
                    var list = new List<string>();
                    foreach (var item in arr)
                    {
                        // Each listed number picks its display name at index number minus 1.
                        list.Add(mapping[Convert.ToInt32(item)-1]);
                    }
                    msg = msg + string.Join(",", list.ToArray());
                }

                if (arr == null) { return true; }
                return arr.Contains(week.ToString());
            }
            // An unrecognised limitDateType refuses exchange.
            return false;
        }
    }
}
