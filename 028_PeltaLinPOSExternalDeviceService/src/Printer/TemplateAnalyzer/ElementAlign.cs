namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// None leaves the alignment undefined, so the surrounding default applies.
    /// </summary>
    public enum ElementAlign
    {
        /// <summary>
        /// 不定义
        /// </summary>
        None,
        /// <summary>
        /// 左对齐
        /// </summary>
        Left,
        /// <summary>
        /// 居中
        /// </summary>
        Center,
        /// <summary>
        /// 右对齐
        /// </summary>
        Right
    }
}
