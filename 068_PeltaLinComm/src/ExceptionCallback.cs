/*
 * Callback signature that turns an exception into a message string.
 */
using System;

namespace PeltaLin.Comm {
    public delegate string GetExceptionMessageCallback(Exception ex);
}
