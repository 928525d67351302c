/*
 * Shows the line for any instance that is not a KictchenTicketPrintModel; for that model, only
 * when FormatProductProduceCipher returns non-empty text.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    class LineVisibleForCheckProductProduceCipher : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            return !(instance is KictchenTicketPrintModel) || !string.IsNullOrEmpty((instance as KictchenTicketPrintModel).FormatProductProduceCipher());
        }
    }
}
