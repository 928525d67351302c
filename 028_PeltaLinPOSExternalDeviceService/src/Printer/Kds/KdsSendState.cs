using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// Kds发送的状态
    /// </summary>
    public enum KdsSendState
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        All = -2,
        /// <summary>
        /// 未开始
        /// </summary>
        [EnumDescription("未启动")]
        UnStarted = 0,
        /// <summary>
        /// 正在执行
        /// </summary>
        [EnumDescription("正在执行")]
        Normal = 1,
        /// <summary>
        /// 成功
        /// </summary>
        [EnumDescription("成功")]
        Success = 2,
        /// <summary>
        /// 最终失败
        /// </summary>
        [EnumDescription("失败")]
        Fail = 3,
        /// <summary>
        /// 正在重试
        /// </summary>
        [EnumDescription("正在重试")]
        Retry = 4,
        /// <summary>
        /// 已经发送到打印机中
        /// </summary>
        [EnumDescription("正在打印")]
        Printing = 5,
        /// <summary>
        /// 忽视当前打印
        /// </summary>
        [EnumDescription("忽略")]
        Ignore = 6
    }
}
