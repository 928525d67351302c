namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Each step multiplies the height, from normal up to four times normal.
    /// </summary>
    public enum ElementFontSize
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 两倍高
        /// </summary>
        Middle = 1,

        /// <summary>
        /// 三倍高
        /// </summary>
        Large = 2,

        /// <summary>
        /// 4倍高
        /// </summary>
        SuperLarge = 3
    }
}
