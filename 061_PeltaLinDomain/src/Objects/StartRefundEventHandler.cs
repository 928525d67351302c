/*
 * Handler signature for starting a refund: the sender plus StartRefundEventArgs.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public delegate void StartRefundEventHandler(Object sender, StartRefundEventArgs e);
}
