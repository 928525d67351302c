using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.UIKit.Common;

namespace PeltaLin.UIKit
{
    internal static class ScreenExtensions
    {
        /// <summary>
        /// MONITOR_DEFAULTTONEAREST guarantees a monitor handle even when the point lies off every
        /// monitor.
        /// </summary>
        const int MONITOR_DEFAULTTONEAREST = 2;

        [DllImport("User32.dll")]
        static extern IntPtr MonitorFromPoint([In]System.Drawing.Point pt, [In]uint dwFlags);

        [DllImport("Shcore.dll")]
        static extern IntPtr GetDpiForMonitor([In]IntPtr hmonitor, [In]DpiType dpiType, out uint dpiX, out uint dpiY);

        /// <summary>  
        /// Gets the DPI of the specified screen.  
        /// </summary>  
        /// <param name="screen">The screen being queried.</param>  
        /// <param name="dpiType">  
        /// The type of DPI that the method should return. Valid values are   
        /// Effective, Angular, and Raw.  
        /// </param>  
        /// <param name="dpiX">  
        /// When the method returns, this parameter is set to the horizontal   
        /// component of the screen's current DPI value.  
        /// </param>  
        /// <param name="dpiY">  
        /// When the method returns, this parameter is set to the vertical   
        /// component of the screen's current DPI value.  
        /// </param>  
        public static void GetDpi(this System.Windows.Forms.Screen screen, DpiType dpiType, out uint dpiX, out uint dpiY)
        {
            // Samples one pixel inside the top-left corner so that MonitorFromPoint resolves to
            // this screen and not to an adjacent one. The 96 defaults stay in place if the native
            // call leaves the outputs untouched.
            var point = new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1);
            dpiX = 96;
            dpiY = 96;
            try
            {
                // GetDpiForMonitor exists in Shcore.dll only from Windows 8.1 on. Earlier systems
                // use the desktop DC, which reports the system DPI for every monitor.
                if (OSVersion.CurrentVersion >= OSVersion.Windows8_1)
                {
                    IntPtr monitor = MonitorFromPoint(point, MONITOR_DEFAULTTONEAREST);
                    GetDpiForMonitor(monitor, dpiType, out dpiX, out dpiY);
                }
                else
                {
                    using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        dpiX = (uint)g.DpiX;
                        dpiY = (uint)g.DpiY;
                    }
                }
            }
            catch (Exception e)
            {
                // Fallback estimate is physical width divided by WPF logical width, times 100.
                // 1920 / 1280 * 100 gives 150, which is a scale percentage rather than a DPI
                // value, so the later 96/dpi factors differ from the normal path.
                dpiX = (uint)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth * 100);
                dpiY = (uint)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / SystemParameters.PrimaryScreenHeight * 100);
                Logger.ErrorAsync("获取DPI失败：", e);
            }
        }
    }
}
