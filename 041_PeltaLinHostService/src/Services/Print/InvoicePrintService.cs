/*
 * Prints an invoice ticket on a background thread and replies at once with a success response.
 * BuildAndSend carries the caller's trace id onto the worker, which runs DoInvoicePrint inside a
 * new call-stack context and logs any exception. DoInvoicePrint fills an InvoiceTemplate with the
 * invoice's serial number, time, amount taken and line-up value. It also adds a link built from
 * the invoice API address, the account, the serial number and a short token. The template is then
 * queued on AppPrinter with an InvoiceDataReader.
 */
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch;
using PosTouch.Printer;
using PosTouch.Printer.PrintDataReader;
using System;
using ActionResponse = PeltaLin.HostExtension.Communication.Entity.ActionResponse;

using PeltaLin.HostService.ViewModels;

using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostService.Services.Print;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.HostService.Services.Print
{
    /// <summary>
    /// 【主分机】 发票打印
    /// </summary>
    public class InvoicePrintService : OfflinePrintReceiptService
    {
        public InvoicePrintService()
        {

        }
        public override ActionResponse BuildAndSend(PrintReceiptRequestModel model)
        {
            var traceId = CallStackContext.current?.GetTraceIdWithInit();
            new System.Threading.Thread(() =>
            {
                try
                {
                    CallStackContext.Open(() =>
                    {
                        CallStackContext.current?.SetTraceId(traceId);
                        DoInvoicePrint(model);
                    });
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().Error($"【主分机】打印请求:{model.ToJson()},异常.", ex);
                }
            }).Start();
            // This returns before the thread finishes, so print failures never reach the caller.
            var result = ActionResponse.Success(3501, "");
            return result;
        }
        private void DoInvoicePrint(PrintReceiptRequestModel model)
        {
            // Nothing prints without invoice data in the client print data.
            if (model == null || model.ClientPrintData == null || model.ClientPrintData.InvoiceData == null)
                return;
            ClientPrintData_InvoicePrint invoice = model.ClientPrintData.InvoiceData;

            InvoiceTemplate invoiceTemplate = new InvoiceTemplate();
            Random random = new Random();
            int pt = random.Next(0, 10);
            // The token is six date digits in ddMMyy form followed by one random digit from 0 to
            // 9, so seven characters in all.
            string ptstring = string.Format("{0}{1}", DateTime.Now.ToString("ddMMyy"), pt);
            string url = string.Format("{0}?account={1}&ticketSn={2}&pt={3}", APIHelper.GetInvoiceApiUrl()
                , SecurityContext.Account.Account, invoice.Sn, ptstring);
            invoiceTemplate.SetTemplate(invoice.Sn, invoice.TicketDateTime.ToString("yyyy-MM-dd HH:mm:ss")
                , AppConvert.ToString(invoice.TakeMoney), url, invoice.LineUp);
            invoiceTemplate.RestaurantAreaUid = invoice.RestaurantAreaUid;
            invoiceTemplate.InvoiceAmount = invoice.InvoiceAmount;
            // The web order number comes from the ticket data when it is present. The
            // null-conditional access leaves it null otherwise.
            invoiceTemplate.WebOrderNo = model.ClientPrintData.TicketData?.Ticket?.WebOrderNO;

            AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.InvoiceTicket, invoiceTemplate, new InvoiceDataReader());
        }
    }
}
