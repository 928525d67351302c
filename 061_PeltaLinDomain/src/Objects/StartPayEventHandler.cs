/*
 * Handler signature for starting a payment: the sender plus StartPayEventArgs.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public delegate void StartPayEventHandler(Object sender, StartPayEventArgs e);
}
