using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch._Model
{
    /// <summary>
    /// The coupon check run behind the waiting dialog before an order that takes in held orders
    /// is placed: the coupons of the current ticket are checked by the coupon service, and its
    /// message is kept for the cashier.
    /// </summary>
    internal class CouponCheckState
    {
        public string errorMsg;

        public bool CheckCoupons()
        {
            var coupons = V_Ticket.Current.Coupons;
            if (coupons == null || !coupons.Any()) return true;
            return ObjectsContainer.GetObject<ICouponServices>().CheckCoupons(coupons.ToList(), out errorMsg);
        }
    }
}
