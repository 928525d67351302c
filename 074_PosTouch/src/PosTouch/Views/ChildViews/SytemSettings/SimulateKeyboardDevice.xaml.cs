/*
 * A dialog that shows which keyboard device is sending input. Once its window handle exists, it
 * hooks the message loop, turns on raw input capture, installs a keyboard hook and registers for
 * keyboard raw input. Each WM_INPUT message updates DevicePort and the text on screen. Closing
 * removes the registration and the hook, and the two buttons close the dialog with true or false.
 */
using System;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Core.Platform.Windows.RawInput;
using PeltaLin.Infrastructure.Systems;

namespace PosTouch.Views.ChildViews.SytemSettings
{
    /// <summary>
    /// SimulateKeyboardDevice.xaml 的交互逻辑
    /// </summary>
    public partial class SimulateKeyboardDevice : Window
    {
        #region Constractor

        public SimulateKeyboardDevice()
        {
            this.InitializeComponent();
            this.Closing += SimulateKeyboardDevice_Closing;
        }

        void SimulateKeyboardDevice_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RawInputDevice.UnregisterDevice(HidUsageAndPage.Keyboard);
            PeltaLin.Infrastructure.Systems.WindowsWindowsHookHelper.UnRegisterKeyBoardHookToDisableNextCall();
        }

        #endregion

        #region Override OnSourceInitialized & WndProc Method

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var source = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            // Without an HwndSource nothing is hooked or registered, so the port text never
            // changes.
            if (source != null)
            {
                source.AddHook(WndProc);
                RawInputData.Current.EnableGetRawInputData = true;
                PeltaLin.Infrastructure.Systems.WindowsWindowsHookHelper.RegisterKeyBoardHookToDisableNextCall();
                RawInputDevice.RegisterDevice(HidUsageAndPage.Keyboard, RawInputDeviceFlags.None, source.Handle);
            }
        }

        private const int WM_INPUT = 0x00FF;

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                               IntPtr lParam, ref bool handled)
        {
            // Every message is passed here, but only WM_INPUT changes the port.
            RawInputData.Current.ProcessRawInputData(msg, lParam, null);
            if (msg == WM_INPUT)
            {
                // The device path is split on '#' and the first segment containing "VID" is kept.
                // For example, "\\?\HID#VID_1234&PID_5678#7&ab" gives "VID_1234&PID_5678". A path
                // with no such segment gives an empty string.
                this.DevicePort = DevicePort = RawInputData.Current.DevicePath.Split('#').FirstOrDefault(o => o.Contains("VID")) ?? string.Empty;
                this.txtDevice.Text = "设备端口：" + this.DevicePort;
            }
            // The handled flag stays false, so WPF still processes every message.
            return IntPtr.Zero;
        }

        #endregion

        #region Properties

        public string DevicePort { get; set; }

        public RawInputDevice Device { get; set; }

        #endregion

        #region Average events

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion
    }
}
