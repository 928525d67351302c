using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// The payment context of the cart's ticket that the newer screens pay with (LeisureViewModel hands
    /// it to the payment page; the page's completion and discount steps ask for it): the store-order
    /// payment over the cart's ticket and the customer. Held in no part; written from those callers.
    /// </summary>
    public class TicketPaymentCaculateContext : StoreOrderPaymentCaculateContext
    {
        public TicketPaymentCaculateContext(V_Ticket shoppingcart, Customer customer)
            : base(shoppingcart, customer)
        {
        }
    }
}
