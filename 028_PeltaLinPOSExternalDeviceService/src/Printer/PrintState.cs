/*
 * Holds two enums: print task status, which includes All as a zero value alongside the real
 * states, and printer kind.
 */
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印任务状态信息
    /// 可按需求添加更多有意义的枚举值
    /// </summary>
    public enum PrintState
    {
        [EnumDescription("全部")]
        All = 0,
        [EnumDescription("正在执行")]
        Normal = 1,
        [EnumDescription("成功")]
        Success = 2,
        [EnumDescription("失败")]
        Fail = 3,
        [EnumDescription("正在重试")]
        Retry = 4,
        [EnumDescription("正在打印")]
        Printing = 5,
    }

    /// <summary>
    /// Members after NetPrinter take implicit values 1 through 6 in declaration order, so inserting
    /// a member renumbers every member after it.
    /// </summary>
    public enum PrinterType
    {
        NetPrinter = 0,
        RawPrinter,
        SerialPortPrinter,
        TPLPrinter,
        UsbPrinter,
        XpsPrinter,
        GDIPrinter
    }
}
