/*
 * Rewrites a text value in place, passed by ref, during a build.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateTextConverter
    {
        void FormatTextValue(TemplateBuildArgs args, ref string text);
    }
}
