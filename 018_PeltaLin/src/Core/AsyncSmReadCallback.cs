/*
 * Callback signature for an asynchronous read: buffer, bytes read, any error, caller state.
 */
using System;
using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core
{
    public delegate void AsyncSmReadCallback(byte[] buffer, int readSize, Exception error, object state);
}
