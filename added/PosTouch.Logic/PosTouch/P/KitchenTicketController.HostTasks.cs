using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch.P
{
    partial class KitchenTicketController
    {
        /// <summary>
        /// The kitchen print tasks of the dishes, one per printer and copy, as the host prints them (the
        /// tasks are laid out as AddToKitchenPrint lays them out for the host, and returned instead of queued).
        /// </summary>
        public List<HostKitchenPrintTask> GetKitchenPrintTasks(KictchenTicketPrintModel printModel, IEnumerable<V_TicketItem> vTicketItems)
        {
            var hostPrintTasks = new List<HostKitchenPrintTask>();
            if (printModel == null)
            {
                return hostPrintTasks;
            }
            ClearPrintSettingCache();
            AddToKitchenPrint(printModel, vTicketItems, hostPrintTasks);
            return hostPrintTasks;
        }
    }
}
