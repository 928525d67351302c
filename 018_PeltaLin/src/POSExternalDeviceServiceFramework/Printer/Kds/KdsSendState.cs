/*
 * Numeric states of a KDS send, by their descriptions: -2 stands for all, 0 not started, 1
 * running, then success, failure, retry, printing and ignore up to 6.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    public enum KdsSendState
    {
        /// <summary>
        /// EnumDescription holds each member's display text; All at -2 lies outside the 0 to 6 run.
        /// </summary>
        [Infrastructure.Attributes.EnumDescription("全部")]
        All = -2,

        [Infrastructure.Attributes.EnumDescription("未启动")]
        // ReSharper disable once InconsistentNaming
        UnStarted = 0,

        [Infrastructure.Attributes.EnumDescription("正在执行")]
        Normal = 1,

        [Infrastructure.Attributes.EnumDescription("成功")]
        Success = 2,

        [Infrastructure.Attributes.EnumDescription("失败")]
        Fail = 3,

        [Infrastructure.Attributes.EnumDescription("正在重试")]
        Retry = 4,

        [Infrastructure.Attributes.EnumDescription("正在打印")]
        Printing = 5,

        [Infrastructure.Attributes.EnumDescription("忽略")]
        Ignore = 6
    }
}
