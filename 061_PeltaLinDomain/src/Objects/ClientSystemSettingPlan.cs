/*
 * Holds one client system-setting plan row and builds it from a database reader. Create reads each
 * column by its camel-case name through GetValue and GetNullableValue, passing a fallback for
 * every field: zero for the numeric ids and flags, null for the plan name and creating cashier,
 * and DateTime.MinValue for both timestamps.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户端系统设置分类方案
    /// </summary>
    public class ClientSystemSettingPlan
    {
        public long Id { get; set; }
        /// <summary>
        /// 数据分区
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 商户本地唯一标识
        /// </summary>
        public long Uid { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string PlanName { get; set; }
        /// <summary>
        /// 设置类型
        /// </summary
        public long SettingTypeUid { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary
        public short Enable { get; set; }
        /// <summary>
        /// 创建人(收银员)UID
        /// </summary
        public long? CreateCashierUid { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime SysCreateTime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime SysUpdateTime { get; set; }

        /// <summary>
        /// The reader must already be positioned on a row. CreateCashierUid uses GetNullableValue
        /// with a null fallback, so it can end up null rather than 0, unlike the other ids.
        /// </summary>
        internal static ClientSystemSettingPlan Create(System.Data.Common.DbDataReader row) => new ClientSystemSettingPlan()
        {
            CreateCashierUid = row.GetNullableValue<long>("createCashierUid", null),
            Enable = row.GetValue("enable", (short)0),
            Id = row.GetValue("id", 0L),
            PlanName = row.GetValue<string>("planName", null),
            SettingTypeUid = row.GetValue("settingTypeUid", 0L),
            SysCreateTime = row.GetValue("sysCreateTime", DateTime.MinValue),
            SysUpdateTime = row.GetValue("sysUpdateTime", DateTime.MinValue),
            Uid = row.GetValue("uid", 0L),
            UserId = row.GetValue("userId", 0)
        };
    }
}
