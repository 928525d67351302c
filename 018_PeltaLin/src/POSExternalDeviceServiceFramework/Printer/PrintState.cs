/*
 * Print job states; members -2 to 6 match KdsSendState's names and values one for one, then
 * FailAndIgnoreShow at 7 and WaitingToPrint at 34001 follow.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public enum PrintState
    {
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
        Ignore = 6,
        /// <summary>
        /// Has no EnumDescription, unlike the members above it.
        /// </summary>
        FailAndIgnoreShow = 7,
        /// <summary>
        /// An implicit member declared after this one would take 34002.
        /// </summary>
        WaitingToPrint = 34001,
    }
}
