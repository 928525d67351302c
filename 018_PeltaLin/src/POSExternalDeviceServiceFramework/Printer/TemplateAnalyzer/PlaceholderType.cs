namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 带有占位意义的文本类型
    /// </summary>
    public enum PlaceholderType
    {
        /// <summary>
        /// 数据块
        /// </summary>
        Block = 0,

        /// <summary>
        /// 检查项
        /// </summary>
        CheckVisible = 1,

        /// <summary>
        /// 倍高
        /// </summary>
        DoubleHeight = 2,

        /// <summary>
        /// 倍宽
        /// </summary>
        DoubleSize = 3
    }
}
