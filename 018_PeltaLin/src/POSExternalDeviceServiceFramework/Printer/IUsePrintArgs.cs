/*
 * Exposes a print target's key, device path, and its open FileStream and SafeFileHandle.
 */
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface IUsePrintArgs
    {
        string Key { get; }

        string DevicePath { get; }

        FileStream Stream { get; }

        SafeFileHandle Handle { get; }
    }
}
