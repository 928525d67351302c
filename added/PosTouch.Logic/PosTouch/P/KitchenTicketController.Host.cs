using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch.P
{
    /// <summary>
    /// Kitchen tickets the host service prints for a pending order its terminals sent: the order's
    /// lines become ticket lines (IPendingOrderServices), the controller lays them out per kitchen
    /// printer in host mode, and each ticket goes to the print service with the host's callbacks.
    /// </summary>
    partial class KitchenTicketController
    {
        /// <summary>
        /// Prints the kitchen tickets of <paramref name="printModel"/> for the pending order's
        /// <paramref name="items"/>. <paramref name="msg"/> tells why nothing was queued (no line
        /// converted, or no kitchen printer takes the order's dishes); empty when tickets were
        /// queued or there was nothing to print.
        /// </summary>
        public void AddToHostKitchenPrint(KictchenTicketPrintModel printModel, IEnumerable<PendingOrderItem> items, out string msg,
            Action<string, PrintTask, IPrintAdapter> callback = null, Action<PrintTask, IPrintAdapter> succCallback = null)
        {
            msg = string.Empty;
            var pendingItems = items?.ToList() ?? new List<PendingOrderItem>();
            if (pendingItems.Count == 0)
            {
                return;
            }
            ClearPrintSettingCache();
            var pendingOrderServices = ObjectsContainer.GetObject<IPendingOrderServices>(false);
            var ticketItems = pendingOrderServices?.ConvertPendingOrderItemToVTicketItem(pendingItems);
            if (ticketItems == null || ticketItems.Count == 0)
            {
                msg = "挂单商品转换失败";
                return;
            }
            var hostPrintTasks = new List<HostKitchenPrintTask>();
            AddToKitchenPrint(printModel, ticketItems, hostPrintTasks);
            if (hostPrintTasks.Count == 0)
            {
                msg = "未找到可用的厨房打印机";
                return;
            }
            var service = PrintServiceFactory.Create();
            foreach (var task in hostPrintTasks)
            {
                service.AddPrintTask(task.Action, task.TaskModel, task.DataProvider, callback, succCallback);
            }
        }
    }
}
