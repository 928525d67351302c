namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Hooks into parsing. The start and length values are positions in the template text.
    /// </summary>
    public interface ITemplateParsingInterceptor
    {
        /// <summary>
        /// 元素列表开始创建前触发
        /// </summary>
        /// <param name="builder">模板分析器</param>
        /// <param name="list">元素列表</param>
        /// <param name="start">模板起始下标</param>
        /// <param name="length">模板长度</param>
        void OnBlockStart(TemplateParsingBuilder builder, ElementListBase list, int start, int length);

        /// <summary>
        /// 元素列表创建完成后触发
        /// </summary>
        /// <param name="builder">模板分析器</param>
        /// <param name="list">元素列表</param>
        /// <param name="start">模板起始下标</param>
        /// <param name="length">模板长度</param>
        void OnBlockEnd(TemplateParsingBuilder builder, ElementListBase list, int start, int length);

        /// <summary>
        /// parse之前触发，可以提供额外的数据
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="row"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        void OnParseRow(TemplateParsingBuilder builder, RowElement row, int start, int length);
    }
}
