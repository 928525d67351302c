namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 定时刷新业务接口
    /// </summary>
    public interface ITimedTask
    {
        /// <summary>
        /// 添加定时任务
        /// </summary>
        void AddAction();
        /// <summary>
        /// 定时执行的动作
        /// </summary>
        /// <param name="state"></param>
        void Execute(object state);
        /// <summary>
        /// 移除定时任务
        /// </summary>
        void RemoveAction();
    }
}
