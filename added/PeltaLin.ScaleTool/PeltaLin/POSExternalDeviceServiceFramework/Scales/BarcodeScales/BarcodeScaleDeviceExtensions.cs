using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    /// <summary>
    /// IBarcodeScaleDevice.HaveDllFile, which the scale tool's rule page calls before a download (the
    /// built device framework lacks it): a driver that calls a maker's native library has it when
    /// every library it imports is found, as given or in the barcode-scale SDK folder
    /// (DeviceSDKHelper.BarcodeScaleDeviceSdkPath, where the page unpacks a downloaded SDK); a driver
    /// that talks to the scale itself (TCP) needs none.
    /// </summary>
    public static class BarcodeScaleDeviceExtensions
    {
        public static bool HaveDllFile(this IBarcodeScaleDevice device)
        {
            if (device == null)
            {
                return false;
            }
            var libraries = device.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .Select(m => m.GetCustomAttribute<DllImportAttribute>())
                .Where(a => a != null)
                .Select(a => a.Value)
                .Distinct();
            return libraries.All(library => File.Exists(library)
                || File.Exists(Path.Combine(DeviceSDKHelper.BarcodeScaleDeviceSdkPath, Path.GetFileName(library))));
        }
    }
}
