/*
 * Hooks called before and after a template element is built, both given TemplateBuildArgs; the
 * before hook returns a bool.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateElementBuildProxy
    {
        bool BeforeBuildElement(TemplateBuildArgs args);

        void AfterBuildElement(TemplateBuildArgs args);
    }
}
