/*
 * Callback signature delivering a read buffer, bytes read, any error and caller state.
 */
using System;

namespace PeltaLin.Comm {
    public delegate void AsyncSmReadCallback(byte[] buffer, int readSize, Exception error, object state);
}
