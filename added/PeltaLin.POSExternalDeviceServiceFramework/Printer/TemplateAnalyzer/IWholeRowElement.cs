namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 独占整行的模板元素（行、表格、选择器、块等）
    /// </summary>
    public interface IWholeRowElement
    {
    }
}
