/*
 * Checks whether a scanned code is a coupon and passes scanned coupons to the fast-scan event.
 * CheckIsCoupon asks the third-coupon service for the code's origin type under a static lock that
 * every instance shares. OnScan raises a FastScanCouponEvent and reports the flag its handlers set
 * on the event arguments.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.PaymentModule.Implementations
{
    public class FastAggregateConsumptionCoupon : IFastAggregateConsumptionCoupon
    {
        static readonly object asyncState = new object();
        public bool CheckIsCoupon(string code)
        {
            lock (asyncState)
            {
                CouponOriginTypeRespDTO couponOriginType;
                string msg;
                // Returns true whenever the service call succeeds, whatever origin type comes
                // back, including null.
                if (!InstanceFactory.Current.GetInstance<IThirdCouponServices>().GetCouponOriginType(
                    code, out couponOriginType, out msg))
                    return false;

                return true;
            }
        }

        public bool OnScan(IntPtr owner, string code)
        {
            var e = new Domain.Events.FastScanCouponEventArgs { OwnerHandle = owner, ScanCode = code };
            new FastScanCouponEvent().RaiseEvent(e);
            // IsSuccess is read only after RaiseEvent returns, so it holds whatever the subscribed
            // handlers wrote.
            return e.IsSuccess;
        }
    }
}
