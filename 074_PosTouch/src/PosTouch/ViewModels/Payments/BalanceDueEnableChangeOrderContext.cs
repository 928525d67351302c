/*
 * Passes the ticket and customer straight to the StoreOrderPaymentCaculateContext constructor and
 * adds no state or behavior of its own.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using log4net;
using System.Data.SQLite;

namespace PosTouch.ViewModels.Payments
{
    public class BalanceDueEnableChangeOrderContext: StoreOrderPaymentCaculateContext
    {
        public BalanceDueEnableChangeOrderContext(V_Ticket shoppingcart, Customer customer)
            :base(shoppingcart, customer)
        {
            
        }
    }
}
