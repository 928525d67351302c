namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// start and length give the span of the template text being parsed.
    /// </summary>
    public interface ITemplateParsingInterceptor
    {
        /// <summary>
        /// 在数据内容块开始时的回调。
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="list"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        void OnBlockStart(TemplateParsingBuilder builder, ElementListBase list, int start, int length);

        /// <summary>
        /// 在数据内容块解析完成时的回调。
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="list"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        void OnBlockEnd(TemplateParsingBuilder builder, ElementListBase list, int start, int length);

        /// <summary>
        /// 在数据内容块，生成一行时的回调。
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="row"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        void OnParseRow(TemplateParsingBuilder builder, RowElement row, int start, int length);
    }
}
