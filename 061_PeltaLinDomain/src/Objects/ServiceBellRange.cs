/*
 * Holds one service-bell call with its area, table, state and call time. The static Create builds
 * an instance from a DataRow; the properties are plain settable values with no checks.
 */
using System;
using System.Data;
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Cache;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 服务铃呼叫范围。
    /// </summary>
    public class ServiceBellRange
    {
        /// <summary>
        /// 区域
        /// </summary>
        public long AreaUid { get; set; }

        /// <summary>
        /// 桌台
        /// </summary>
        public long TableUid { get; set; }

        /// <summary>
        /// 状态（0 呼叫，1 处理）
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 呼叫时间
        /// </summary>
        public DateTime CreateDatetime { get; set; }

        /// <summary>构建</summary>
        /// <param name="row">数据行</param>
        /// <returns>服务铃呼叫范围</returns>
        public static ServiceBellRange Create(DataRow row)
        {
            // Each value is read by column name through the GetValue extension, so the row must
            // contain AreaUid, TableUid, State and CreateDatetime. Their conversion depends on
            // that helper.
            return new ServiceBellRange
            {
                AreaUid = row.GetValue<long>("AreaUid"),
                TableUid = row.GetValue<long>("TableUid"),
                State = row.GetValue<int>("State"),
                CreateDatetime = row.GetValue<DateTime>("CreateDatetime")
            };
        }
    }
}
