/*
 * Callback signature taking the ThreadWork item together with an Exception value.
 */
using System;

namespace PeltaLin.Comm.Threading {
    public delegate void AfterThreadExecute(ThreadWork work, Exception error);
}
