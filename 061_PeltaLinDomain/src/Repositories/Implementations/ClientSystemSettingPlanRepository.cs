/*
 * Reads client system setting plans that apply to this POS device and records when they were
 * applied. GetPlanList and GetItems load a plan and its items. GetNoticePlanList compares plan,
 * item and device-assignment update times against the last pull time stored in system settings, so
 * callers can tell which plans changed. SetUpdateTime stamps the plans after they are handled.
 * Every query that filters by device uses PosClientContext.DeviceId, so results depend on that
 * context being set before the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using SqlBuilder = PeltaLin.Infrastructure.Data.SqlBuilder;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ClientSystemSettingPlanRepository : IClientSystemSettingPlanRepository
    {
        public IEnumerable<ClientSystemSettingPlan> GetPlanList()
        {
            // Although the join is a left outer join, the where on device.deviceUid drops plans
            // with no assignment row. Only enabled plans assigned to this device are returned.
            var sql = SqlBuilder.SqlStatements.Select("*")
                .From("clientsystemsettingplan csp")
                .LeftOuterJoin("clientsystemsettingplanassignmentdevice device", "device.planUid=csp.uid and device.planUserId=csp.userId")
                .Where("csp.enable =1")
                .Where("csp.settingTypeUid=1")
                .Where("device.deviceUid =@deviceUid");
            using (var dtc = DBConnectionFactory.Create())
                return dtc.ExecuteReader(sql.ToSql(), new SQLiteParameter("@deviceUid", PosClientContext.DeviceId)).ToObjects<ClientSystemSettingPlan>(row => ClientSystemSettingPlan.Create(row));
        }
        /// <summary>
        /// planUids is formatted straight into an IN list, so the ids are written as numbers in the
        /// SQL text. The out planName is set on every return path.
        /// </summary>
        public Dictionary<long, DateTime> GetNoticePlanList(long[] planUids, out string planName)
        {
            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            var lastPullTimeStr = systemSettingRepository.GetValue(SystemSettingKey.ClientSystemSettingPlanLastPullTime);
            DateTime lastPullTime;
            // A missing or unparsable last pull time falls back to midnight today, so only changes
            // made today are reported.
            if (!DateTime.TryParse(lastPullTimeStr, out lastPullTime))
            {
                lastPullTime = DateTime.Today;
            }
            // Inner query limiting candidates to the requested uids that are enabled, of setting
            // type 1 and assigned to this device. Each of the three time queries below reuses it
            // through WhereIn.
            var planSql = SqlBuilder.SqlStatements.Select("csp.uid")
                .From("clientsystemsettingplan csp")
                .LeftOuterJoin("clientsystemsettingplanassignmentdevice device", "device.planUid=csp.uid and device.planUserId=csp.userId")
                .Where("csp.enable =1")
                .Where("csp.settingTypeUid=1")
                .Where(string.Format("csp.uid in ({0})", string.Join(",", planUids)))
                .Where("device.deviceUid =@deviceUid");



            // Each of the three selects aliases its columns to planuid and planUpdateTime so they
            // can be unioned. Empty or null timestamps are excluded before comparing with @time.
            var planSql1 = SqlBuilder.SqlStatements.Select("csp.uid as planuid,csp.planUpdateTime as planUpdateTime")
                .From("clientsystemsettingplan csp")
                .WhereIn("csp.uid", planSql)
                .Where("csp.planUpdateTime is not null")
                .Where("csp.planUpdateTime!=''")
                .Where("csp.planUpdateTime > @time");

            var planSql2 = SqlBuilder.SqlStatements.Select("item.planUid as planuid,item.planItemUpdateTime as planUpdateTime")
                .From("clientsystemsettingplanitem item")
                .WhereIn("item.planUid", planSql)
                .Where("item.planItemUpdateTime is not null")
                .Where("item.planItemUpdateTime!=''")
                .Where("item.planItemUpdateTime > @time");

            // Device-assignment changes are only counted for this device's own assignment row, so
            // @deviceUid appears both here and in the inner query.
            var planSql3 = SqlBuilder.SqlStatements.Select("device.planUid as planuid,device.deviceUpdateTime as planUpdateTime")
                .From("clientsystemsettingplanassignmentdevice device")
                .WhereIn("device.planUid", planSql)
                .Where("device.deviceUid =@deviceUid")
                .Where("device.deviceUpdateTime is not null")
                .Where("device.deviceUpdateTime!=''")
                .Where("device.deviceUpdateTime > @time");

            var sql = planSql1.Union(planSql2)
                .Union(planSql3);

            var planNameSql = SqlBuilder.SqlStatements.Select("csp.planName")
                .From("clientsystemsettingplan csp")
                .Where("csp.uid =@planUid");
            using (var dtc = DBConnectionFactory.Create())
            {
                using (var dr = dtc.ExecuteReader(sql.ToSql(), new SQLiteParameter("@deviceUid", PosClientContext.DeviceId), new SQLiteParameter("@time", lastPullTime)))
                {
                    // Rows are grouped by plan, and the newest change time plus one second becomes
                    // the value. For example, plan 7 with item times 10:00:00 and 10:05:00 maps to
                    // 10:05:01.
                    var dict = dr.ToObjects(row => new KeyValuePair<long, DateTime>(row.GetValue("planuid", 0L), row.GetValue("planUpdateTime", default(DateTime))), false)
                        .GroupBy(o => o.Key)
                        .ToDictionary(o => o.Key, o => o.Max(p => p.Value).AddSeconds(1));
                    // No changes since the last pull gives an empty dictionary and an empty plan
                    // name, and the name query is skipped.
                    if (!dict.Any())
                    {
                        planName = string.Empty;
                        return dict;
                    }
                    // Only one name is reported: the name of the plan whose key enumerates last in
                    // the dictionary. It is null if that plan has no name row.
                    planName = dtc.ExecuteReader(planNameSql.ToSql(), new SQLiteParameter("@planUid", dict.Keys.LastOrDefault())).FirstOrDefault(o => o.GetValue("planName", (string)null));
                    return dict;
                }
            }
        }

        public IEnumerable<ClientSystemSettingPlanItem> GetItems(long planUid)
        {
            var sql = SqlBuilder.SqlStatements.Select("*")
                .From("clientsystemsettingplanitem")
                .Where("planUid=@planUid");

            using (var dtc = DBConnectionFactory.Create())
                return dtc.ExecuteReader(sql.ToSql(), new SQLiteParameter("@planUid", planUid)).ToObjects<ClientSystemSettingPlanItem>(row => ClientSystemSettingPlanItem.Create(row));
        }

        public void SetUpdateTime(IEnumerable<long> planUids)
        {
            using (var dtc = DBConnectionFactory.Create())
            {
                // sysUpdateTime gets the local time of this call, the same value for every listed
                // uid.
                var sql = string.Format("update clientsystemsettingplan set sysUpdateTime=@sysUpdateTime where uid in ({0})",
                 string.Join(",", planUids));

                dtc.ExecuteNonQuery(sql, new[]
                {
                    new SQLiteParameter("@sysUpdateTime", DateTime.Now)
                });
            }
        }
    }
}
