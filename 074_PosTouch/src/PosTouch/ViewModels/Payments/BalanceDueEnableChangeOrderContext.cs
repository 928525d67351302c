using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Factories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Enum;
using Common;
using log4net;
using PeltaLin.Domain.Environment;
using PeltaLin.Domain.Objects.Promotion;
using PeltaLin.Domain.Caculates;
using PeltaLin.Domain.Base;
using PeltaLin.Domain.Extensions;
using System.Data.SQLite;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// Adds nothing to the store-order context, so balance-due orders that allow changes are priced
    /// exactly like normal store orders.
    /// </summary>
    public class BalanceDueEnableChangeOrderContext: StoreOrderPaymentCaculateContext
    {
        public BalanceDueEnableChangeOrderContext(V_Ticket shoppingcart, Customer customer)
            :base(shoppingcart, customer)
        {
            
        }
    }
}
