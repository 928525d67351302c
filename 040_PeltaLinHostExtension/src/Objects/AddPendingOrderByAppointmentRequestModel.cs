/*
 * Holds a list of TableStatus and a list of PendingOrderExtend, each bundling an order with its
 * items and payments.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class AddPendingOrderByAppointmentRequestModel
    {
        //将要修改的Tables状态，若是预约到已过期的桌台，此属性为null
        public List<TableStatus> TableStatuses { get; set; }

        //将要添加的挂单
        public List<PendingOrderExtend> PendingOrderExtends { get; set; }
    }
}
