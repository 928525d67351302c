/*
 * Top node of a template. It accepts only whole-row elements and builds them in order.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class RootElement : ElementListBase
    {
        protected override bool AllowItem(ElementBase item) {
            return item is IWholeRowElement;
        }
    }
}
