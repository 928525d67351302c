namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// Cut and Cut2 select the same cut. The value is sent as the mode byte, as a number or as an
    /// ASCII character.
    /// </summary>
    public enum CutPageMode : byte
    {
        /// <summary>
        /// 走纸到切刀位置切纸
        /// </summary>
        Cut = 1,
        /// <summary>
        /// 走纸到切刀位置切纸
        /// </summary>
        Cut2 = (byte)'1',

        /// <summary>
        /// 送纸并切断纸
        /// </summary>
        FeedNCutPage = (byte)'B'

    }
    /// <summary> 
    /// 文本对齐方式
    /// </summary>
    public enum LineAlignment : byte
    {
        /// <summary> 
        /// 左边对齐
        /// </summary> 
        LEFT = 0x00,
        /// <summary> 
        /// 居中
        /// </summary> 
        MIDDLE = 0x01,
        /// <summary> 
        /// 右边对齐
        /// </summary> 
        RIGHT = 0x02
    }

    /// <summary>
    /// Where the human-readable text of a barcode is printed. The value is the raw mode byte.
    /// </summary>
    public enum BarcodeHriPosition : byte
    {
        DISABLED = 0,
        ABOVE = 1,
        BELOW = 2,
        ABOVE_AND_BELOW = 3,
    }

    /// <summary>
    /// Module width in printer dots.
    /// </summary>
    public enum BarcodeLineWidth : byte
    {
        //Width of QR2 symbol module = 2 dots
        NARROW = 2,
        //Width of QR2 symbol module = 3 dots
        WIDE = 3,
    }
}
