using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>The sale in hand (GlobalProperty.CURRENTTICKET), as the cart has checked it out.</summary>
    internal static partial class CurrTicket
    {
        /// <summary>The lines of the sale in hand after the discounts the cart applied for the customer.</summary>
        internal static List<V_TicketItem> GetDiscountAfterResult(Customer customer)
        {
            return GlobalProperty.CURRENTTICKET?.Items ?? new List<V_TicketItem>();
        }
    }
}
