/*
 * Enumerates the kinds of value held in the clipboard, numbered from zero with MobileOrTel first.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.HostService.ViewModels;
using PosTouch;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Interop;

namespace PeltaLin.HostService
{
    internal enum ValueTypeInClipboard
    {
        MobileOrTel = 0,
        Name,
        Barcode,
        ProductName,
        IpAddress
    }
}
