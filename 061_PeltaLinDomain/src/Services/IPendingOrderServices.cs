/*
 * Maps pending-order items to V_TicketItem rows; the single-item overload takes the matching
 * Product explicitly.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IPendingOrderServices
    {
        List<V_TicketItem> ConvertPendingOrderItemToVTicketItem(List<PendingOrderItem> items);

        V_TicketItem ConvertPendingOrderItemToVTicketItem(PendingOrderItem item, Product product);
    }
}
