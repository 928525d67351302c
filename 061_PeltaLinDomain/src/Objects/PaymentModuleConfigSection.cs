/*
 * Declares the handler signature for events that carry PaymentModuleConfigEventArgs, with the
 * sender first.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public delegate void PaymentModuleConfigEventHandler(Object sender, PaymentModuleConfigEventArgs e);
}
