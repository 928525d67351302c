/*
 * Defines a callback type that receives a print device's key, path, open file stream and handle,
 * plus caller state.
 */
using Microsoft.Win32.SafeHandles;
using System.IO;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public delegate void DoUsbPrintCallback(IUsePrintArgs args, object state);

    public interface IUsePrintArgs
    {
        string Key { get; }
        string DevicePath { get; }
        FileStream Stream { get; }
        SafeFileHandle Handle { get; }
    }

}
