/*
 * Queues a refund ticket for a web order without blocking the caller. BuildAndSend uses the same
 * pattern as the other print services here: it captures the trace id, runs DoPrint on a new thread
 * inside a fresh CallStackContext, logs any exception, and returns success at once. DoPrint checks
 * the request and then the refund data, logging and returning at the first missing piece, and
 * passes the refund order to a print service with a refund ticket data reader.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostService.ViewModels;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch;
using PosTouch.Printer.PrintDataReader;
using PosTouch.Printer.PrintDataReader.WebOrder.Refund;
using System;
using System.Windows;
using JsonHelper = PeltaLin.Infrastructure.Data.JsonHelper;

namespace PeltaLin.HostService.Services.Print
{
    /// <summary>
    /// 网单退单打印
    /// </summary>
    public class RefundForWebOrderTicketPrintService : OfflinePrintReceiptService
    {

        public RefundForWebOrderTicketPrintService() : base()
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
                        // The trace id read on the calling thread is applied again inside the new
                        // thread's context.
                        CallStackContext.current?.SetTraceId(traceId);

                        DoPrint(model);

                    });
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().Error($"【主分机】打印请求:{JsonHelper.ToJson(model)},异常.", ex);
                }
            }).Start();

            // The caller gets this response whatever DoPrint later does.
            return ActionResponse.Success(3501, string.Empty);

        }




        /// <summary>
        /// 网单退单打印
        /// </summary>
        /// <param name="model"></param>
        private void DoPrint(PrintReceiptRequestModel model)
        {
            PrintLogger.Info("RefundForWebOrderTicketPrint", "接收到打印请求");
            // The first check covers the request and its client data; the second covers the refund
            // order, its socket order and the refund request list.
            if (!(model != null && model.ClientPrintData != null) || model.ClientPrintData.RefundForWebOrderTicketData == null)
            {
                PrintLogger.Info("RefundForWebOrderTicketPrint", "请求数据异常");
                return;
            }
            var data = model.ClientPrintData.RefundForWebOrderTicketData;
            if (!(data.RefundSocketOrder != null && data.RefundSocketOrder.SocketOrder != null) || data.RefundSocketOrder.ProductOrderRefundRequestList == null)
            {
                PrintLogger.Info("RefundForWebOrderTicketPrint", "网单数据异常");
                return;  
            }

            var refund = data.RefundSocketOrder;
            //打印
            var printService = PrintServiceFactory.Create();
            // The "打印完成" log line is written after the task is handed to the print service, not
            // after the ticket has been printed.
            printService.AddPrintTask(PrintAction.WebOrder_RefundTicket, refund, new RefundTicketDataReader());
            PrintLogger.Info("RefundForWebOrderTicketPrint", "打印完成");
        }
    }
}
