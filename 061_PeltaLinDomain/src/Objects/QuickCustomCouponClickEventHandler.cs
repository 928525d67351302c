/*
 * Handler signature for quick custom coupon clicks: the sender plus
 * QuickCustomCouponClickEventArgs.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public delegate void QuickCustomCouponClickEventHandler(Object sender, QuickCustomCouponClickEventArgs e);
}
