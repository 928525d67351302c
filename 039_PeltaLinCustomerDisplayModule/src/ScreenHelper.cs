/*
 * Places customer-display windows on a chosen monitor and answers screen-geometry questions
 * through the WinForms Screen class. The ShowOnMonitor overloads for a WPF Window and a WinForms
 * Form both resolve the target rectangle through GetScreenBound, then size the window to it and
 * show it. IsMontitor tells whether a second display should be used.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Linq;
using System.Windows.Forms;
using Size = System.Drawing.Size;

namespace PeltaLin.CustomerDisplayModule
{
    internal class ScreenHelper
    {
        //是否连接投影仪
        internal static bool IsMontitor()
        {
            // True only when the "IsMontitor" setting (default "1") equals "1" and more than one
            // screen is attached.
            return ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue("IsMontitor", "1") == "1" && Screen.AllScreens.Length > 1;
        }

        //让数据展示在指定屏幕, showOnMonitor 屏幕下标
        internal static void ShowOnMonitor(int showOnMonitor, System.Windows.Window window, bool showOnSencondScrren = true, bool maximizeForm = true)
        {
            // A manual startup location makes WPF honour the Left and Top set below.
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;

            // When false, the window keeps its current position and size and is only shown.
            if (showOnSencondScrren)
            {
                var screenRectangle = GetScreenBound(showOnMonitor);

                // Bounds are in device pixels while WPF Left, Top, Width and Height use
                // device-independent units, so the bounds are scaled by the system DPI.
                double scaleX, scaleY;
                using (var g = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
                {
                    // Example: at 144 DPI the scale is 1.5, so a screen at X=1920 pixels gives
                    // Left=1280.
                    scaleX = g.DpiX / 96.0;
                    scaleY = g.DpiY / 96.0;
                }
                window.Left = screenRectangle.Location.X / scaleX;
                window.Top = screenRectangle.Location.Y / scaleY;
                window.Width = screenRectangle.Width / scaleX;
                window.Height = screenRectangle.Height / scaleY;
            }
            window.Show();
        }

        //让数据展示在指定屏幕, showOnMonitor 屏幕下标
        internal static void ShowOnMonitor(int showOnMonitor, Form form, bool showOnSencondScrren = true, bool maximizeForm = true)
        {
            form.StartPosition = FormStartPosition.Manual;

            if (showOnSencondScrren)
            {
                var screenRectangle = GetScreenBound(showOnMonitor);

                // Form coordinates are in device pixels, so the bounds are used without DPI
                // scaling.
                form.Location = screenRectangle.Location;
                form.Size = new Size(screenRectangle.Width, screenRectangle.Height);
            }
            form.Show();
        }

        internal static System.Drawing.Rectangle GetScreenBound(int idx)
        {
            // Index 1 means the first non-primary screen, whatever its place in AllScreens; with a
            // single screen the result is Rectangle.Empty.
            if (idx == 1)
            {
                return Screen.AllScreens.FirstOrDefault(o => !o.Primary)?.Bounds ?? System.Drawing.Rectangle.Empty;
            }
            var screens = Screen.AllScreens;
            // Any index past the last screen falls back to screen 0.
            if (idx >= screens.Length)
            {
                idx = 0;
            }
            return screens[idx].Bounds;
        }

        internal static System.Drawing.Rectangle GetScreenMaxRectangle(int idx)
        {
            if (idx == 1)
            {
                var screen = Screen.AllScreens.FirstOrDefault(o => !o.Primary)?.WorkingArea;
                // Screen.GetBounds returns the full bounds of the display containing the given
                // working area, so the result is a whole-screen rectangle.
                return Screen.GetBounds(screen ?? System.Drawing.Rectangle.Empty);
            }
            var screens = Screen.AllScreens;
            if (idx >= screens.Length)
            {
                idx = 0;
            }
            return Screen.GetBounds(screens[idx].WorkingArea);
        }

        internal static System.Drawing.Point LocationOnClient(Control c)
        {
            if (c == null)
            {
                return System.Drawing.Point.Empty;
            }
            System.Drawing.Point loc = new System.Drawing.Point(0);
            // Adds the locations of the control and each ancestor except the top-level one; a
            // button at (10,5) in a panel at (20,30) on a form gives (30,35).
            while (c.Parent != null)
            {
                loc.Offset(c.Location);
                c = c.Parent;
            }
            return loc;
        }
    }
}
