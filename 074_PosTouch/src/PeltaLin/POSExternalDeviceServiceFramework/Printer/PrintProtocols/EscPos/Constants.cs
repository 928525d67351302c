namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{

    /// <summary>
    /// 切纸模式。
    /// </summary>
    public enum CutPageMode : byte
    {
        /// <summary>
        /// 切纸。
        /// </summary>
        Cut = 0x01,
        /// <summary>
        /// 切纸。
        /// </summary>
        Cut2 = 0x31,
        /// <summary>
        /// 走纸到切刀位置并切纸。
        /// </summary>
        FeedNCutPage = 0x42
    }

    /// <summary>
    /// 打印行对齐模式。
    /// </summary>
    public enum LineAlignment : byte
    {
        /// <summary>
        /// 左对齐
        /// </summary>
        LEFT = 0x00,
        /// <summary>
        /// 居中。
        /// </summary>
        MIDDLE = 0x01,
        /// <summary>
        /// 右对齐
        /// </summary>
        RIGHT = 0x02
    }

    /// <summary>
    /// HRI字符打印方式。
    /// </summary>
    public enum BarcodeHriPosition : byte
    {
        /// <summary>
        /// 不打印。
        /// </summary>
        DISABLED = 0x00,
        /// <summary>
        /// 条码上方。
        /// </summary>
        ABOVE = 0x01,
        /// <summary>
        /// 条码下方。
        /// </summary>
        BELOW = 0x02,
        /// <summary>
        /// 条码上下。
        /// </summary>
        ABOVE_AND_BELOW = 0x03
    }

    /// <summary>
    /// 条码线宽。
    /// </summary>
    public enum BarcodeLineWidth : byte
    {
        /// <summary>
        /// 窄。
        /// </summary>
        NARROW = 0x02,
        /// <summary>
        /// 宽。
        /// </summary>
        WIDE = 0x03
    }
}
