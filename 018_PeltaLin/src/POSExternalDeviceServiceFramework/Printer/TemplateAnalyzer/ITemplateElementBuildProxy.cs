/*
 * Brackets the build of one template element: a before hook that returns a bool and an after hook.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ITemplateElementBuildProxy
    {
        bool BeforeBuildElement(TemplateBuildArgs args);

        void AfterBuildElement(TemplateBuildArgs args);
    }
}
