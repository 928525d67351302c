namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    /// <summary>
    /// 字体大小模式
    /// </summary>
    public enum FontSizeMode
    {
        /// <summary>
        /// 标准模式
        /// </summary>
        Normal = 0x00,

        /// <summary>
        /// 倍高
        /// </summary>
        DoubleTall = 0x01,

        /// <summary>
        /// 倍宽
        /// </summary>
        DoubleWide = 0x02,

        /// <summary>
        /// 倍高宽
        /// </summary>
        DoubleTallWide = 0x03,

        /// <summary>
        /// 字体大小自适应
        /// </summary>
        FontSize = 0x04,

        /// <summary>
        /// Middle has the same value as DoubleTall (1), Large the same as DoubleTallWide (3), and
        /// SuperLarge is 5. Members with equal values cannot be told apart at runtime.
        /// </summary>
        Middle = 1,
        Large = 3,
        SuperLarge = 5,
    }
}
