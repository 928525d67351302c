/*
 * Carries a table or order print request together with the tables, orders, extends and client
 * print data it refers to. BuildDescription composes a readable action description for the
 * client-action contract.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Services;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class PrintReceiptRequestModel : IClientActionDescription
    {
        public int UserId { get; set; }

        public string FromDeviceId { get; set; }

        public int Sequence { get; set; }

        public bool IsHostRequest { get; set; }

        public IEnumerable<long> TableStatusUids { get; set; }

        public IEnumerable<long> PendingOrderUids { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.TableStatus> TableStatuses { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.PendingOrder> PendingOrders { get; set; }

        public PrintReceiptModel Model { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderExtend> PendingOrderExtends { get; set; }

        public ClientPrintData ClientPrintData { get; set; }

        public bool IsRePrint { get; set; }

        public string PrintTaskId { get; set; }

        public string Description { get; set; }

        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }

        /// <summary>
        /// Leaves Description unchanged when ClientPrintData is null. Otherwise it puts 补打 before
        /// the print type text for a reprint, or 打印 for a first print. For example, a reprint whose
        /// type info is X gives 补打X.
        /// </summary>
        public void BuildDescription()
        {
            if (null == ClientPrintData)
            {
                return;
            }
            Description = $"{(IsRePrint ? "补打" : "打印")}{ClientPrintData.GetPrintTypeInfo()}";
        }
    }

    public class DeviceInfo
    {
        public string DeviceName { get; set; }

        public string DeviceId { get; set; }
    }
}
