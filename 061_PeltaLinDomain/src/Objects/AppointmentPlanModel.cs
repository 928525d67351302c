/*
 * Models an appointment plan and builds it from a DataRow, reading only the columns that the row's
 * table actually has.
 */
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约计划
    /// </summary>
    [Serializable]
    public class AppointmentPlanModel
    {
        /// <summary>
        /// 预约计划名称
        /// </summary>
        public string planName { get; set; }

        /// <summary>
        /// 预约计划ID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 预约时间（起）
        /// </summary>
        public DateTime? timeStart { get; set; }

        /// <summary>
        /// 预约时间（止）
        /// </summary>
        public DateTime? timeEnd { get; set; }

        /// <summary>
        /// 顾客数限制
        /// </summary>
        public int customerNumLimit { get; set; }

        /// <summary>
        /// Each field is set only when its column exists and is not DBNull, so absent columns leave
        /// the defaults (0 or null); the casts are direct, so a column of another type throws
        /// InvalidCastException.
        /// </summary>
        internal static AppointmentPlanModel Create(DataRow row)
        {
            var entity = new AppointmentPlanModel();
            if (row.Table.Columns.Contains("uid") && row["uid"] != DBNull.Value)
                entity.uid = (long)row["uId"];
            // Checked after uid, so when a row has both columns planUid wins: uid 5 and planUid 9
            // give entity.uid 9.
            if (row.Table.Columns.Contains("planUid") && row["planUid"] != DBNull.Value)
                entity.uid = (long)row["planUid"];
            if (row.Table.Columns.Contains("planName") && row["planName"] != DBNull.Value)
                entity.planName = (string)row["planName"];
            if (row.Table.Columns.Contains("timeStart") && row["timeStart"] != DBNull.Value)
                entity.timeStart = (DateTime)row["timeStart"];
            if (row.Table.Columns.Contains("timeEnd") && row["timeEnd"] != DBNull.Value)
                entity.timeEnd = (DateTime)row["timeEnd"];
            if (row.Table.Columns.Contains("customerNumLimit") && row["customerNumLimit"] != DBNull.Value)
                entity.customerNumLimit = (int)row["customerNumLimit"];
            return entity;
        }
    }
}
