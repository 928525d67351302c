/*
 * Turns a field's raw value into text using a format string.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateFieldFormatter
    {
        string FormatFieldValue(string field, object fieldValue, string format);
    }
}
