using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>The cart's ticket (V_Ticket) carried over to the ticket that is saved.</summary>
    internal static partial class VTicketManager
    {
        /// <summary>
        /// The fees as the checkout calculated them before any change (tax, service and shipping fee) and
        /// the order's discount details, from the cart to the ticket.
        /// </summary>
        internal static void GetTicketFeeOrignAndDiscountDetails(Ticket ticket, V_Ticket vTicket)
        {
            if (ticket == null || vTicket == null)
            {
                return;
            }
            var result = V_CalculateDiscountResult.Current;
            ticket.ticketFeeOrign = new Ticket.TicketFeeOrign
            {
                taxFeeOrign = result.TaxFee,
                serviceFeeOrign = result.ServiceFee,
                shippingFeeOrign = result.ShippingFeeOrign
            };
            ticket.discountDetails = vTicket.TicketDiscountDetails;
        }

        /// <summary>
        /// A new cart line of the product and quantity, built as the till's cart builds its lines (the banquet
        /// meal standard's dishes).
        /// </summary>
        internal static V_TicketItem ConvertItem(Product product, decimal quantity)
        {
            var instance = PeltaLin.Core.InstanceFactory.GetObject<PosTouch._Model.ShoppingcartInstance>(PosTouch._Model.ShoppingcartInstance.GetShoppingcartInstanceKey(
                PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion), false);
            return instance.BuildShoppingcartItem(product, quantity);
        }
    }
}
