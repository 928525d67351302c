namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// Turns a raw field value into the printed text according to the format.
    /// </summary>
    public interface ITemplateFieldFormatter
    {
        /// <summary>
        /// 格式化字段的值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="fieldValue"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        string FormatFieldValue(string field, object fieldValue, string format);
    }
}
