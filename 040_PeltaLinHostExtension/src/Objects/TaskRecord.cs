/*
 * Stores one task row with its type, data text, error count and timestamps, and builds itself from
 * a DataRow by matching camelCase column names.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public class TaskRecord
    {
        public long Id { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType { get; set; }

        /// <summary>
        /// 任务数据
        /// </summary>
        public string TaskData { get; set; }

        /// <summary>
        /// 错误次数
        /// </summary>
        public int ErrorTime { get; set; }
        public DateTime UpdateDateTime { get; set; }

        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// The column names are fixed strings that must match the stored schema. TaskData is copied
        /// as text, with no parsing here.
        /// </summary>
        internal static TaskRecord Create(DataRow row)
        {
            return new TaskRecord()
            {
                Id = row.GetValue<long>("id"),
                UserId = row.GetValue<int>("userId"),
                TaskType = row.GetValue<string>("taskType"),
                TaskData = row.GetValue<string>("taskData"),
                ErrorTime = row.GetValue<int>("errorTime"),
                UpdateDateTime = row.GetValue<DateTime>("updateDateTime"),
                CreateDateTime = row.GetValue<DateTime>("createDateTime"),
            };
        }
    }
}
