/*
 * Supplies the template parser with printer facts and hooks: image paths, line width in
 * characters, printer size, trailing empty lines, model serialization, and callbacks around row
 * parsing and QR content.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrinterInfoProvider
    {
        string GetPrinterImagePath(string imageName);

        /// <summary>
        /// Width of one printed line, counted in characters.
        /// </summary>
        int LineCharCount { get; }

        int PrinterSize { get; }

        int LastEmptyLine { get; }

        /// <summary>
        /// Takes a nullable int, so a caller may pass no size at all.
        /// </summary>
        void SetClientPrinterSize(int? printSize);

        string GetTypeName(System.Type type);

        /// <summary>
        /// The template is passed by ref, so an implementation may replace it in place.
        /// </summary>
        void CheckTemplate(object model, ref string template);

        /// <summary>
        /// Paired with DeserializeModel, which turns the string back into an object.
        /// </summary>
        string SerializeModel(object model);

        object DeserializeModel(string content);

        /// <summary>
        /// Takes and returns nothing.
        /// </summary>
        void ReportUsed();

        // 扩展功能，支持模板在解析前可以被预处理
        /// <summary>
        /// 模板行解析前的回调.
        /// </summary>
        /// <param name="args">解析参数</param>
        /// <param name="model">数据</param>
        /// <param name="rows">模板行元素列表</param>
        void BeforeParseRows(TemplateBuildArgs args, object model, IList<TemplateRow> rows);

        // 扩展功能，支持模板在解析后可以被重新检查
        /// <summary>
        /// 模板行解析完成后的回调
        /// </summary>
        /// <param name="args">解析参数</param>
        /// <param name="model">数据</param>
        /// <param name="rows">模板行元素列表</param>
        void AfterParseRow(TemplateBuildArgs args, object model, IList<TemplateRow> rows);

        // 扩展功能，支持二维码内容的重新检查
        /// <summary>
        /// 二维码检查的回调
        /// </summary>
        /// <param name="qrcContent"></param>
        void CheckQrcContent(ref string qrcContent);
    }
}
