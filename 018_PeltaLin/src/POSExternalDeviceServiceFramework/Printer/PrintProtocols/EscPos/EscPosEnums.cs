namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// The byte value is the justification argument: 0 is left, 1 is center, 2 is right.
    /// </summary>
    public enum LineAlignment : byte
    {
        LEFT = 0x00,
        MIDDLE = 0x01,
        RIGHT = 0x02
    }

    /// <summary>
    /// The members are sequential codes, not bit flags. OR-ing them gives another member, for
    /// example Bold | DoubleHeight == DoubleWidth, so apply only one style at a time.
    /// </summary>
    public enum TextStyle : byte
    {
        /// <summary>
        /// 普通样式
        /// </summary>
        Normal = 0x00,

        /// <summary>
        /// 粗样式
        /// </summary>
        Bold = 0x01,

        /// <summary>
        /// 倍高
        /// </summary>
        DoubleHeight = 0x02,

        /// <summary>
        /// 倍宽
        /// </summary>
        DoubleWidth = 0x03,

        /// <summary>
        /// 强制转为中号字体，比原字体大，但是比倍高/倍宽样式小
        /// </summary>
        Middle = 0x04,

        /// <summary>
        /// 强制转为大号字体，比原字体大，但是比倍高/倍宽样式小
        /// </summary>
        Large = 0x05,

        /// <summary>
        /// 强制转为超大号字体，比原字体大，但是比倍高/倍宽样式小
        /// </summary>
        SuperLarge = 0x06 
    }
}
