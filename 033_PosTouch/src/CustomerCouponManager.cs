/*
 * Passes customer coupon operations straight through to CustomerCouponService, with no checks or
 * state of its own, so results and failures are whatever that service returns.
 */
namespace PosTouch
{
    using PosTouch.DAL;

    internal class CustomerCouponManager
    {
        internal static bool AddCustomerCoupon(CustomerCoupon customerCoupon)
        {
            return CustomerCouponService.AddCustomerCoupon(customerCoupon);
        }

        /// <summary>
        /// sentState is passed on as a raw int, and its meaning is set by the service.
        /// </summary>
        internal static bool ModifyCustomerCouponState(long uid, int sentState)
        {
            return CustomerCouponService.ModifyCustomerCouponState(uid, sentState);
        }

        internal static bool DeleteCustomerCouponByUId(long uid)
        {
            return CustomerCouponService.DeleteCustomerCouponByUId(uid);
        }

        internal static int GetCountByNotSet()
        {
            return CustomerCouponService.GetCountByNotSet();
        }

        internal static System.Collections.Generic.List<CustomerCoupon> GetCustomerCouponForNotSent()
        {
            return CustomerCouponService.GetCustomerCouponForNotSent();
        }
    }
}
