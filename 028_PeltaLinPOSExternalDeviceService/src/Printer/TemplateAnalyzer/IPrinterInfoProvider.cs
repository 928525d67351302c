namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Gives the template engine the printer's width, images and hooks for each stage of building a
    /// ticket.
    /// </summary>
    public interface IPrinterInfoProvider
    {
        /// <summary>
        /// 获取打印机上图片的路径
        /// </summary>
        /// <param name="imageName">图片名</param>
        /// <returns></returns>
        string GetPrinterImagePath(string imageName);

        /// <summary>
        /// 标准字体宽度的打印机每行打印字符数量
        /// </summary>
        int LineCharCount { get; }

        /// <summary>
        /// 打印机尺寸80或58
        /// </summary>
        int PrinterSize { get; }

        /// <summary>
        /// 设置客户端打印机尺寸
        /// </summary>
        /// <param name="printSize"></param>
        void SetClientPrinterSize(int? printSize);

        /// <summary>
        /// 检查模板，替换模板上特定内容，如品牌替换
        /// </summary>
        /// <param name="model"></param>
        /// <param name="template"></param>
        void CheckTemplate(object model, ref string template);

        /// <summary>
        /// 告知打印机使用情况
        /// </summary>
        void ReportUsed();

        /// <summary>
        /// 解析行之前调用
        /// </summary>
        /// <param name="args"></param>
        /// <param name="model"></param>
        /// <param name="rows"></param>
        void BeforeParseRows(TemplateBuildArgs args, object model, System.Collections.Generic.IList<Rows.TemplateRow> rows);

        /// <summary>
        /// 解析行之后调用
        /// </summary>
        /// <param name="args"></param>
        /// <param name="model"></param>
        /// <param name="rows"></param>
        void AfterParseRow(TemplateBuildArgs args, object model, System.Collections.Generic.IList<Rows.TemplateRow> rows);

        /// <summary>
        /// 检查二维码内容
        /// </summary>
        /// <param name="qrcContent">二维码内容</param>
        void CheckQrcContent(ref string qrcContent);

        /// <summary>
        /// 指定目标打印机在切纸、撕纸之前预留的空白行数。如果此参数小于实际打印机的最小空行设置，取打印机的最小空行设置。
        /// 设置为空则表示直接返回打印机的最小空行设置。
        /// </summary>
        int LastEmptyLine { get; }
    }
}
