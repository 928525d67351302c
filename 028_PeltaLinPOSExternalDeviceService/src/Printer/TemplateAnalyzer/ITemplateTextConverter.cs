/*
 * Rewrites a text value in place through its ref parameter, using the build arguments.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateTextConverter
    {
        void FormatTextValue(TemplateBuildArgs args, ref string text);
    }
}
