/*
 * Supplies a disposable Bitmap together with an object to lock on while using it.
 */
using System;
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public interface IEscPosImageSource:IDisposable
    {
        Bitmap ImageData { get; }

        object ImageLock { get; }
    }
}
