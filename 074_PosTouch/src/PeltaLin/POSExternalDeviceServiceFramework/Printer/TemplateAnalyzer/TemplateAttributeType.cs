/*
 * Attribute kinds for a template element; Size is 0 and Align is 1.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 为一个微标签模板元素定义的范例性质的类型。<br />
    /// 主要用于网络打印机解析条码和二维码元素。<br />
    /// </summary>
    public enum TemplateAttributeType
    {
        Size,
        Align
    }
}
