using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印状态
    /// </summary>
    public enum PrintState
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")] All = 0,
        /// <summary>
        /// 正在执行
        /// </summary>
        [EnumDescription("正在执行")] Normal,
        /// <summary>
        /// 成功
        /// </summary>
        [EnumDescription("成功")] Success,
        /// <summary>
        /// 失败
        /// </summary>
        [EnumDescription("失败")] Fail,
        /// <summary>
        /// 正在重试
        /// </summary>
        [EnumDescription("正在重试")] Retry
    }
}
