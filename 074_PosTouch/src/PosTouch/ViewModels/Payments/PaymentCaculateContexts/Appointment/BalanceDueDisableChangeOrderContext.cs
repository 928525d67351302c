/*
 * Builds payment-calculation state from a ticket and customer. The constructor copies the deposit,
 * coupons and remark into the base context. OrderUId picks an order id on first read and caches
 * it.
 */
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment
{
    public partial class BalanceDueDisableChangeOrderContext: PaymentCaculateContext
    {
        protected V_Ticket shoppingcart;
        private long? orderUId;
        public BalanceDueDisableChangeOrderContext(V_Ticket shoppingcart, Customer customer)
        {
            this.shoppingcart = shoppingcart;
            OrderType = 1;
            OrderDiscount = 100;
            // A missing deposit counts as 0.
            Deposit = shoppingcart.Deposit ?? 0;
            Customer = customer;

            // When the ticket has no coupons, SelectedCoupons is not assigned here.
            if (shoppingcart.Coupons != null)
            {
                SelectedCoupons =  shoppingcart.Coupons.Select(o => new CouponCost() { PromotionCoupon = o }).ToList();
            }

            SetRemark(shoppingcart.Remark);
        }

        public override long OrderUId
        {
            get
            {
                // Only the first read computes the id, so a generated id stays the same on later
                // reads.
                if (!orderUId.HasValue)
                {
                    // A positive appointment ticket id is reused; otherwise a new id is generated
                    // from the order serial number.
                    if (shoppingcart.AppointmentTicketUId > 0)
                    {
                        orderUId = shoppingcart.AppointmentTicketUId;
                    }
                    else
                    {
                        var orderSn = GetOrderSN();
                        orderUId = UIdGenerator.GenerateUid(orderSn);
                    }
                }
                return orderUId.Value;
            }
        }
    }
}
