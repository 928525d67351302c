/*
 * Declares a check over all ticket items and chosen return products, reporting a message.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.TicketModule.Models
{
    interface IReturnPartialProductCondition
    {
        bool Check(IEnumerable<TicketItem> allTicketItems, IEnumerable<ReturnProductInfo> returnProducts, out string message);
    }
}
