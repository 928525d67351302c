namespace PeltaLin.ScaleTool.ViewModels
{
    /// <summary>
    /// How far a scale's download tasks have run.
    /// </summary>
    public enum ScaleDownloadState
    {
        /// <summary>
        /// 所有任务已执行
        /// </summary>
        AllExecute,

        /// <summary>
        /// 部分任务待执行
        /// </summary>
        HaveExecute,

        /// <summary>
        /// 任务待执行
        /// </summary>
        UnExecute
    }
}
