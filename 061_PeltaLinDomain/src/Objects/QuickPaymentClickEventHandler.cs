/*
 * Handler signature for quick payment clicks: the sender plus QuickPaymentClickEventArgs.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public delegate void QuickPaymentClickEventHandler(Object sender, QuickPaymentClickEventArgs e);
}
