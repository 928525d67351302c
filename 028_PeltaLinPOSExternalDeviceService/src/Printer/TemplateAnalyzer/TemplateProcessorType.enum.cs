namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 模板类型
    /// </summary>
    public enum TemplateProcessorType
    {
        /// <summary>
        /// 单行文本模板
        /// </summary>
        LineTextTemplate = 0,
        /// <summary>
        /// cell json模板类型
        /// </summary>
        CellJsonTemplate = 1,
    }
}
