/*
 * Reads and writes service expiration reminder rows in serviceExpirationLog, each keyed by a VIP
 * type number with a start and end time, a name and an isShow flag. Both readers left-join vipUser
 * on vipTypeNumber and map each row through CreateServiceExpirationLog, so only the five reminder
 * fields reach the result. Writes use SQLite's REPLACE, so saving a record that conflicts with an
 * existing row overwrites it. The readers log errors and return an empty list or null, while the
 * writer logs and then rethrows.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using System.Data.Common;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ServiceExpirationLogRepository : IServiceExpirationLogRepository
    {
        /// <summary>
        /// 获取到期VIP
        /// </summary>
        /// <returns></returns>
        public List<ServiceExpirationLog> ServiceExpirationLogs()
        {
            // Stays empty when the query throws.
            List<ServiceExpirationLog> model = new List<ServiceExpirationLog>();

            // A null isShow counts as shown, so only rows whose isShow holds some value other than
            // 1 are left out. Because of the left join, one reminder appears once for each vipUser
            // row sharing its vipTypeNumber.
            string sql = @" SELECT * FROM serviceExpirationLog a
                           LEFT JOIN vipUser b ON a.vipTypeNumber==b.vipTypeNumber
                           WHERE (isShow IS NULL OR isShow == 1)";
            DataTable dt;

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                model = dt.ToObjects(row => CreateServiceExpirationLog(row));
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "获取serviceExpirationLog出错：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// 加/replace服务到期提醒记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddServiceExpirationLogRepository(ServiceExpirationLog model)
        {
            bool success = false;

            // REPLACE inserts the row. When the row conflicts with an existing one on a unique
            // constraint, the old row is removed and this one takes its place.
            string sql = @" replace into serviceExpirationLog ( vipTypeNumber, startDatetime, endDatetime,name,isShow) VALUES ( @vipTypeNumber, @startDatetime, @endDatetime, @name, @isShow)";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    success = conn.ExecuteNonQuery(sql, new SQLiteParameter[] {
                         new SQLiteParameter("@vipTypeNumber", model.vipTypeNumber),
                                                new SQLiteParameter("@startDatetime", model.startDatetime),
                                                new SQLiteParameter("@endDatetime",model.endDatetime),
                                                new SQLiteParameter("@name", model.name),
                                                new SQLiteParameter("@isShow", model.isShow)
                        }) > 0;
                }
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "AddServiceExpirationLogRepository失败：" + ex.ToString());
                // Unlike the readers, this method logs a failure and then passes it on to the
                // caller. So a returned value always comes from a statement that ran.
                throw ex;
            }

            return success;
        }
        /// <summary>
        /// 根据vip类型编码获取到期VIP
        /// </summary>
        /// <returns></returns>
        public ServiceExpirationLog GetServiceExpirationLogByVipTypeNumber(long vipTypeNumber)
        {
            // Stays null when the query fails or when no reminder has this vipTypeNumber.
            ServiceExpirationLog model = null;

            string sql = @" SELECT * FROM serviceExpirationLog a
                           LEFT JOIN vipUser b ON a.vipTypeNumber==b.vipTypeNumber
                           WHERE a.vipTypeNumber=@vipTypeNumber";
            DataTable dt;

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@vipTypeNumber", vipTypeNumber));
                }
                // Only the first joined row is mapped. Extra rows produced by several vipUser
                // matches are dropped.
                model = dt.FirstOrDefault(row => CreateServiceExpirationLog(row));
            }
            catch (Exception ex)
            {
                LogExtension.ErrorAsync(LoggerFactory.GetLogger(), "获取serviceExpirationLog出错：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// 从datarow转换为到期VIP类型
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private ServiceExpirationLog CreateServiceExpirationLog(DataRow row)
        {
            // Builds the object from the five reminder columns by name, converting each with
            // GetValue to the field's type. The vipUser columns brought in by the join are not
            // read.
            ServiceExpirationLog model = new ServiceExpirationLog
            {
                vipTypeNumber = row.GetValue<long>("vipTypeNumber"),
                name = row.GetValue<string>("name"),
                startDatetime = row.GetValue<DateTime>("startDatetime"),
                endDatetime = row.GetValue<DateTime>("endDatetime"),
                isShow = row.GetValue<int>("isShow"),
            };

            return model;
        }

    }
}
