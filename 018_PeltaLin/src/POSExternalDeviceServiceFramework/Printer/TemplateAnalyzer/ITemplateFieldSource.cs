/*
 * Resolves field text through a try pattern and may replace a list value in place by ref.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateFieldSource
    {
        bool TryGetFieldValue(TemplateBuildArgs args,string field,out string result);

        void FormatListValue(TemplateBuildArgs args, string field, ref object list);
    }
}
