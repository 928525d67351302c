using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// Flags enum; each style occupies its own bit, so styles can be combined and
    /// tested independently with HasFlag.
    /// </summary>
    [Flags]
    public enum TextStyle : byte
    {
        //清除打印模式
        Normal = 0x00,
        //加粗
        Bold = 0x01,
        //加倍高
        DoubleHeight = 0x02,
        //加倍宽
        //倍宽加倍高为: TextStyle.DoubleHeight | TextStyle.DoubleWidth
        DoubleWidth = 0x04
    }
}
