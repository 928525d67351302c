/*
 * Declares keyed get and set of IDisposable holdings, with a typed getter as well.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    internal interface IThreadWorker
    {
        IDisposable GetThreadHolding(string key);

        T GetThreadHolding<T>(string key)
            where T : IDisposable;

        void SetThreadHolding(string key, IDisposable value);
    }
}
