/*
 * Decides whether a template line is shown for an instance and field attribute.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateLineVisible
    {
        bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr);
    }
}
