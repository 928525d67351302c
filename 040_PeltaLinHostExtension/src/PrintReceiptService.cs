/*
 * Keeps one print service per print type in a static registry and hands out the right ones for a
 * print request. AddInstance fills the registry. GetInstance returns one service and falls back to
 * Default. GetInstances returns the service of each data section set in a ClientPrintData. The
 * base class has a protected constructor, and its virtual operations only return failure responses
 * or null, so real printing comes from registered subclasses. Registration must happen before any
 * lookup, and the dictionary is shared by all callers in the process.
 */
using System.Collections.Generic;

using PeltaLin.Domain.Objects;
using System.Linq;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{
    public class PrintReceiptService
    {
        /// <summary>
        /// One entry per print type, shared process-wide; a later AddInstance for the same type
        /// replaces the earlier service.
        /// </summary>
        private static Dictionary<PrintServiceType, PrintReceiptService> currentDict = new Dictionary<PrintServiceType, PrintReceiptService>();
        /// <summary>
        /// Falls back to the Default entry when the type has no entry or a null one, and returns
        /// null when neither is registered; for example, asking for Bill with only Default
        /// registered yields the Default service.
        /// </summary>
        public static PrintReceiptService GetInstance(PrintServiceType printType)
        {
            PrintReceiptService service;
            currentDict.TryGetValue(printType, out service);

            if (service == null)
            {
                currentDict.TryGetValue(PrintServiceType.Default, out service);
            }

            return service;
        }



        /// <summary>
        /// 根据打印数据类型类获取不同的打印服务实例集
        /// </summary>
        /// <param name="clientPrintData"></param>
        /// <returns></returns>
        public static IEnumerable<PrintReceiptService> GetInstances(ClientPrintData clientPrintData)
        {
            // A null request gives an empty sequence rather than null, so callers can always
            // enumerate the result.
            if (clientPrintData == null) return Enumerable.Empty<PrintReceiptService>();

            List<PrintReceiptService> result = new List<PrintReceiptService>();
            // In this mode the Default service is returned once even when every data section of
            // the request is null.
            if (currentDict.Count == 1 && currentDict.ContainsKey(PrintServiceType.Default))//兼容以前只能一个打印服务做所有打印事情的情形
            {
                result.Add(currentDict[PrintServiceType.Default]);
            }
            else
            {
                // Each non-null section adds the service registered for its type, in this fixed
                // order: ticket, kitchen, bill, pre-order, invoice, cashier label, refund. A
                // section with no registered service is skipped, with no Default fallback as in
                // GetInstance, so the result can be empty. An instance registered under two types
                // appears twice.
                if (clientPrintData.TicketData != null)
                {
                    PrintReceiptService service;
                    currentDict.TryGetValue(PrintServiceType.Ticket, out service);

                    if (service != null) result.Add(service);
                }

                if (clientPrintData.KitchenPrintData != null)
                {
                    PrintReceiptService service;
                    currentDict.TryGetValue(PrintServiceType.KitchenPrint, out service);

                    if (service != null) result.Add(service);
                }

                if (clientPrintData.BillData != null)
                {
                    PrintReceiptService service = null;
                    currentDict.TryGetValue(PrintServiceType.Bill, out service);

                    if (service != null) result.Add(service);
                }

                if (clientPrintData.PreOrderData != null)
                {
                    PrintReceiptService service;
                    currentDict.TryGetValue(PrintServiceType.PreOrder, out service);

                    if (service != null) result.Add(service);
                }

                if (clientPrintData.InvoiceData != null)
                {
                    PrintReceiptService service;
                    currentDict.TryGetValue(PrintServiceType.Invoice, out service);

                    if (service != null) result.Add(service);
                }

                if (clientPrintData.CashierLabelData != null)
                {
                    PrintReceiptService service;
                    currentDict.TryGetValue(PrintServiceType.CashierLabel, out service);

                    if (service != null) result.Add(service);
                }

                if (clientPrintData.RefundForWebOrderTicketData != null)
                {
                    PrintReceiptService service;
                    currentDict.TryGetValue(PrintServiceType.RefundForWebOrderTicketPrint, out service);

                    if (service != null) result.Add(service);
                }
            }

            return result;
        }

		public static void AddInstance(PrintServiceType printType, PrintReceiptService service)
        {
            // The indexer inserts or overwrites, so registering the same type again silently
            // replaces the previous service.
            currentDict[printType] = service;
        }
        /// <summary>
        /// Only subclasses can be constructed, so instances reach the registry through AddInstance.
        /// </summary>
        protected PrintReceiptService()
        {
        }

        public virtual ActionResponse GetPrintHistorys(QueryPrintLogRequestModel req)
        {
            return ActionResponse.Fail("获取打印记录失败");
        }

        public virtual ActionResponse BuildAndSend(PrintReceiptRequestModel dto)
        {
            return ActionResponse.Fail("构建并发生打印数据失败");
        }

        /// <summary>
        /// The base version returns null rather than an empty list, so callers of a non-overriding
        /// service must handle null.
        /// </summary>
        public virtual List<PrintReceiptModel> BuildPrintData(PrintReceiptRequestModel dto)
        {
            return null;
        }

        public virtual ActionResponse SendPrintData(int userId, string fromDeviceId, PrintReceiptModel model)
        {
            return ActionResponse.Fail("发送打印数据失败");
        }
    }
}
