using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The held-order request as the stock calculation and the newer host actions read it
    /// (IProductStockOccupateableWithPendingOrder): its order and lines as the till's Domain records,
    /// converted once from the host's records the request carries (ToDomainRecord), so what an action
    /// stamps on them (cashier, device, user) is what the host's services then store.
    /// </summary>
    public partial class AddPendingOrderRequestModel : IProductStockOccupateableWithPendingOrder
    {
        private PeltaLin.Domain.Objects.PendingOrder domainOrder;

        private List<PeltaLin.Domain.Objects.PendingOrderItem> domainOrderItems;

        PeltaLin.Domain.Objects.PendingOrder IProductStockOccupateableWithPendingOrder.Order
        {
            get { return domainOrder ?? (domainOrder = Order?.ToDomainRecord()); }
            set { domainOrder = value; Order = value?.ToHostRecord(); }
        }

        IEnumerable<PeltaLin.Domain.Objects.PendingOrderItem> IProductStockOccupateableWithPendingOrder.OrderItems
        {
            get { return domainOrderItems ?? (domainOrderItems = OrderItems?.ToDomainRecords()); }
            set { domainOrderItems = value?.ToList(); OrderItems = value?.ToHostRecords(); }
        }
    }
}
