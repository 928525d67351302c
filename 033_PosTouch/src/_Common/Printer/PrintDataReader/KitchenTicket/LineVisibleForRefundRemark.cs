/*
 * Shows the line only when the instance, read as a KictchenTicketPrintModel, has a non-empty
 * RefundRemark.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    class LineVisibleForRefundRemark : ITemplateLineVisible
    {
        public bool IsLineVisible(TemplateBuildArgs args, object instance, TemplateFieldAttribute fieldAttr)
        {
            var model = instance as KictchenTicketPrintModel;
            return !string.IsNullOrEmpty(model.RefundRemark);
        }
    }
}
