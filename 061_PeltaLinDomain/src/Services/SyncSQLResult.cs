using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 执行SQL结果
    /// </summary>
    public class SyncSQLResult
    {
        /// <summary>
        /// ctor
        /// 需要接收sql执行任务项
        /// </summary>
        /// <param name="step"></param>
        public SyncSQLResult(SyncSQLTaskItem step)
        {
            // The task item is fixed at construction so each result can be traced back to the sync
            // definition that produced it.
            this.TaskItem = step;
        }

        /// <summary>
        /// 是否执行成功
        /// </summary>
        public bool IsSuccessed { get; set; }

        /// <summary>
        /// 执行任务返回的受影响行数
        /// </summary>
        public int EffectRows { get; set; }

        /// <summary>
        /// sql执行任务项
        /// </summary>
        public SyncSQLTaskItem TaskItem { get; set; }
    }
}
