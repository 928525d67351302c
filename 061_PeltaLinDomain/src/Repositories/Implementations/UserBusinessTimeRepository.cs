/*
 * Reads meal-period settings from the userBusinessTime table of the main database. One lookup
 * finds the period that contains a given time of day; the other returns every row. Both log
 * failures and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 员工定义排班Repository实现
    /// </summary>
    public class UserBusinessTimeRepository : IUserBusinessTimeRepository
    {
        /// <summary>
        /// 获取对应的餐段设置
        /// </summary>
        public UserBusinessTime GetUserBusinessTime(DateTime dateTime)
        {
            try
            {
                // Both bounds are inclusive and compared with the same parameter. When a row's
                // beginTime is later than its endTime, no single time can satisfy both conditions,
                // so that row never matches.
                var sql = SqlStatements.Select("*")
                             .From("userBusinessTime")
                             .Where("beginTime<=@dateTime",isNamedParameter:false)
                             .Where("endTime>=@dateTime", isNamedParameter: false);
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // Only hour and minute are sent; for example, a DateTime at 14:35:59 on any
                    // date is bound as "14:35", so the date and seconds play no part.
                    DataTable dt = conn.GetDataTable(sql, new System.Data.SQLite.SQLiteParameter("@dateTime", dateTime.ToString("HH:mm")));
                    // If periods overlap, which row is returned depends on the order of the result
                    // rows, since the query has no ORDER BY.
                    return dt.FirstOrDefault(o => UserBusinessTime.Create(o));
                }
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("获取餐段设置表出错:{0}", ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// 获取所有的餐段设置
        /// </summary>
        public IEnumerable<UserBusinessTime> GetAllUserBusinessTimes()
        {
            try
            {
                var sql = SqlStatements.Select("*")
                             .From("userBusinessTime");
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    DataTable dt = conn.GetDataTable(sql);
                    return dt.ToObjects(o => UserBusinessTime.Create(o));
                }
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("获取餐段设置表出错:{0}", ex.ToString());
            }

            return null;
        }
    }
}
