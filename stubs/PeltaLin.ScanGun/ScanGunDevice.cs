// Stand-in for the scan-gun input layer under PeltaLin.UIKit's ScanGunManager: the raw-input
// device listener (ListenScanGunBehavior over the Windows raw-input interop, ScanGunDevice's known
// devices and converters) is a device layer held in no part. Here the input modes are recorded on
// the elements and no scanner input arrives, so no ScanCode event is ever raised.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;

namespace PeltaLin.UIKit.ScanGun
{
    /// <summary>
    /// How an element takes a scanner's input (the values its callers name).
    /// </summary>
    public enum ScanGunInputMode
    {
        None,
        Auto,
        Standard,
        ReadOnly,
        KeyboardFocusOnly,
        Disable,
        EnableInStockIn,
        Longzhong,
    }

    public delegate void ScanCodeRoutedEventHandler(object sender, ScanCodeRoutedEventArgs e);

    /// <summary>
    /// A scanned code (never raised by this stand-in).
    /// </summary>
    public class ScanCodeRoutedEventArgs : RoutedEventArgs
    {
        public ScanCodeRoutedEventArgs(RoutedEvent routedEvent, string scanCode) : base(routedEvent)
        {
            ScanCode = scanCode;
        }

        public string ScanCode { get; }
    }

    /// <summary>
    /// A known input device (vendor and product id, device path).
    /// </summary>
    public class DeviceInfo
    {
        public string VendorId { get; set; }
        public string ProductId { get; set; }
        public string DevicePath { get; set; }
    }

    /// <summary>
    /// The known devices; kept only as lists here, nothing listens to them.
    /// </summary>
    internal static class ScanGunDevice
    {
        private static readonly List<DeviceInfo> knownDevices = new List<DeviceInfo>();

        public static void AddKeyboardKnownDevice(string devicePath) { knownDevices.Add(new DeviceInfo { DevicePath = devicePath }); }
        public static void AddScanGunKnownDevice(string devicePath) { knownDevices.Add(new DeviceInfo { DevicePath = devicePath }); }
        public static void SetScanCodeConverterDevice(string vendorId, string productId, Func<string, string> scanCodeConverter, char directInputTerminator) { }
        public static void AddScanCodeConverterDevice(string vendorId, string productId, Func<string, string> scanCodeConverter, char directInputTerminator) { }
        public static void AddKnownDevice(params DeviceInfo[] devices) { knownDevices.AddRange(devices); }
        public static void RemoveKnownDevice(params DeviceInfo[] devices) { foreach (var device in devices) knownDevices.Remove(device); }
    }

    /// <summary>
    /// The listener attached to an element with an input mode; it listens to nothing here.
    /// </summary>
    internal class ListenScanGunBehavior : Behavior<FrameworkElement>
    {
    }

    internal static class ScanGunBehaviorExtensions
    {
        /// <summary>
        /// Attaches the behavior unless one of its type is attached already.
        /// </summary>
        public static void AddUniqueBehavior<T>(this FrameworkElement element, T behavior) where T : Behavior
        {
            var behaviors = Interaction.GetBehaviors(element);
            foreach (var attached in behaviors)
            {
                if (attached.GetType() == typeof(T)) return;
            }
            behaviors.Add(behavior);
        }
    }
}
