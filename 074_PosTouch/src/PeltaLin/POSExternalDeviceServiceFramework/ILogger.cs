/*
 * Error logging for device code, with or without an exception.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework
{
    public interface ILogger
    {
        void Error(string title, Exception ex);

        void Error(string title);
    }
}
