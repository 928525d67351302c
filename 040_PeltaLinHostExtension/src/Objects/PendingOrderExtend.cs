/*
 * Bundles one PendingOrder with its item and payment sequences;
 * AddPendingOrderByAppointmentRequestModel and HuanTaiAndModifyPendingOrderRequestModel carry it.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class PendingOrderExtend
    {
        public PendingOrder Order { get; set; }

        public IEnumerable<PendingOrderItem> Items { get; set; }

        public IEnumerable<PendingOrderPayment> Payments { get; set; }
    }
}
