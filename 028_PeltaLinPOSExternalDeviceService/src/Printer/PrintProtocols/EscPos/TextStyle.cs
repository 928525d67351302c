using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// Flags enum, but DoubleWidth is 3, which equals Bold plus DoubleHeight. Testing
    /// HasFlag(DoubleWidth) is therefore also true for Bold together with DoubleHeight.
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
        DoubleWidth = 3
    }
}
