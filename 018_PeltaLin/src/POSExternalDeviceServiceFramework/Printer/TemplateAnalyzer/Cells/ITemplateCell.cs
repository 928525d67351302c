namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    /// <summary>
    /// 打印内容元素描述(文本、图片、条码)
    /// </summary>
    public interface ITemplateCell
    {
        /// <summary>
        /// 内容类型,如文本、图片等
        /// </summary>
        ContentType ContentType { get; }
    }
}
