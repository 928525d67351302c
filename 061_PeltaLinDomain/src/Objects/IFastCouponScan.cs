/*
 * Handles a coupon scan in two calls: BeforeScan turns a code into a coupon name and quantity, and
 * OnScan then applies that quantity under a window owner.
 */
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Objects
{
    public interface IFastCouponScan
    {
        bool BeforeScan(string code, out string couponName, out int quantity, out string msg);
        bool OnScan(BaseWindowOwner owner, string code, int quantity, out string msg);

        bool UseFastConsume { get; set; }
    }
}
