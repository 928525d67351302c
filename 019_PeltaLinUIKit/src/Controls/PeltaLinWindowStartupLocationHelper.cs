/*
 * Extension methods that place a WPF window before it is shown, either by computing Top and Left
 * in logical units from a screen's working area or an owner window's bounds, or by choosing a
 * built-in WindowStartupLocation. The coordinate methods take the window size as arguments rather
 * than reading it from the window. Each coordinate path first sets WindowStartupLocation to Manual
 * so that WPF keeps the assigned Top and Left. SetLocation only records a target screen and a
 * startup mode on a WindowEx and computes no coordinates.
 */
using System;
using System.Linq;
using System.Windows;
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit.Controls
{
    public static class PeltaLinWindowStartupLocationHelper
    {
        #region Popup

        /// <summary>
        /// Aligns the window's right and bottom edges with the primary working area, for example
        /// X=0, Y=0, W=1920, H=1040 with a 400x300 window gives Left 1520 and Top 740.
        /// </summary>
        public static void SetBottomRightOfPrimaryScreen(this Window window, double windowWidth, double windowHeight)
        {
            // Without Manual, WPF would reposition the window and ignore the Top and Left set
            // below.
            window.WindowStartupLocation = WindowStartupLocation.Manual;

            var primaryScreenWorkingArea = Screen.PrimaryScreen.LogicalWorkingArea;

            //窗口左上角坐标
            var windowLeft = primaryScreenWorkingArea.X + (primaryScreenWorkingArea.Width - windowWidth);
            var windowTop = primaryScreenWorkingArea.Y + (primaryScreenWorkingArea.Height - windowHeight);

            window.Top = windowTop;
            window.Left = windowLeft;
        }

        #endregion

        #region Center Screen

        public static void SetCenterWithOwner(this Window window, IntPtr ownerHwnd, double windowWidth, double windowHeight)
        {
            var windowOwnerBounds = Rect.Empty;

            // Runs on the UI thread via PeltalinApplication.Invoke; the result is passed out only
            // through windowOwnerBounds, which stays Rect.Empty on any exception or when the owner
            // is neither a known WPF window nor a Form.
            PeltalinApplication.Invoke(() =>
            {
                try
                {
                    var wpfOwner = WindowUtility.GetWindowBy(ownerHwnd);
                    //WPF窗口使用Bounds坐标
                    if (wpfOwner != null)
                    {
                        // A minimized owner has no useful bounds, so the result is left Empty and
                        // the caller falls back to centering on the screen; the return only leaves
                        // the lambda.
                        if (wpfOwner.WindowState == WindowState.Minimized)
                        {
                            windowOwnerBounds = Rect.Empty;
                            return;
                        }

                        var rect = new RECT();
                        // GetWindowRect reports the owner in device coordinates. ToLogicalRect
                        // then converts them, using the screen that holds the owner, into the
                        // logical units that Window.Top and Left use. If the call returns false,
                        // the bounds stay Empty.
                        if (NativeMethods.GetWindowRect(ownerHwnd, ref rect))
                        {
                            windowOwnerBounds = rect.ToWpfRect();

                            var screen = Screen.FromHandle(ownerHwnd);
                            windowOwnerBounds = screen.ToLogicalRect(windowOwnerBounds);
                        }
                    }
                    else
                    {
                        // Repeats the WPF branch for a Windows Forms owner, so both owner kinds
                        // yield bounds in the same units.
                        var formOwner = WindowUtility.GetFormBy(ownerHwnd);
                        if (formOwner != null)
                        {
                            if (formOwner.WindowState == System.Windows.Forms.FormWindowState.Minimized)
                            {
                                windowOwnerBounds = Rect.Empty;
                                return;
                            }

                            var rect = new RECT();
                            if (NativeMethods.GetWindowRect(ownerHwnd, ref rect))
                            {
                                windowOwnerBounds = rect.ToWpfRect();

                                var screen = Screen.FromHandle(ownerHwnd);
                                windowOwnerBounds = screen.ToLogicalRect(windowOwnerBounds);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged and is not rethrown, so the window is still
                    // positioned afterwards.
                    Logger.ErrorAsync(ex);
                }
            });

            //默认会可能会置于屏幕中心，因为Owner可能已经最小化
            if (windowOwnerBounds == Rect.Empty)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;

                // Centers within the owner, for example owner X=100, Y=50, W=800, H=600 with a
                // 400x300 window gives offsets 200 and 150, so Left 300 and Top 200. A window
                // larger than its owner gets negative offsets and overhangs the owner on both
                // sides.
                var horizontal = (windowOwnerBounds.Width - windowWidth) / 2;
                var vertical = (windowOwnerBounds.Height - windowHeight) / 2;

                var windowLeft = windowOwnerBounds.X + horizontal;
                var windowTop = windowOwnerBounds.Y + vertical;

                window.Top = windowTop;
                window.Left = windowLeft;
            }
        }

        /// <summary>
        /// Same centering as the owner case, but within the primary screen's working area instead.
        /// </summary>
        public static void SetCenterScreenOfPrimaryScreen(this Window window, double windowWidth, double windowHeight)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;

            var primaryScreenWorkingArea = Screen.PrimaryScreen.LogicalWorkingArea;

            var horizontal = (primaryScreenWorkingArea.Width - windowWidth) / 2;
            var vertical = (primaryScreenWorkingArea.Height - windowHeight) / 2;

            //窗口左上角坐标
            var windowLeft = primaryScreenWorkingArea.X + horizontal;
            var windowTop = primaryScreenWorkingArea.Y + vertical;

            window.Top = windowTop;
            window.Left = windowLeft;
        }

        public static void SetCenterScreenOfSecondScreen(this Window window, double windowWidth, double windowHeight)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;

            var screens = Screen.AllScreens();
            //第二屏
            var secondScreen = screens.FirstOrDefault(o => !o.IsPrimary) ?? Screen.PrimaryScreen;

            var primaryScreenWorkingArea = secondScreen.LogicalWorkingArea;

            var horizontal = (primaryScreenWorkingArea.Width - windowWidth) / 2;
            var vertical = (primaryScreenWorkingArea.Height - windowHeight) / 2;

            //窗口左上角坐标
            var windowLeft = primaryScreenWorkingArea.X + horizontal;
            var windowTop = primaryScreenWorkingArea.Y + vertical;

            window.Top = windowTop;
            window.Left = windowLeft;
        }

        /// <summary>
        /// Same logic as the Window overload, kept as a separate internal overload for
        /// WebViewWindow.
        /// </summary>
        internal static void SetCenterScreenOfSecondScreen(this WebViewWindow window, double windowWidth, double windowHeight)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;

            var screens = Screen.AllScreens();
            //第二屏
            var secondScreen = screens.FirstOrDefault(o => !o.IsPrimary) ?? Screen.PrimaryScreen;

            var primaryScreenWorkingArea = secondScreen.LogicalWorkingArea;

            var horizontal = (primaryScreenWorkingArea.Width - windowWidth) / 2;
            var vertical = (primaryScreenWorkingArea.Height - windowHeight) / 2;

            //窗口左上角坐标
            var windowLeft = primaryScreenWorkingArea.X + horizontal;
            var windowTop = primaryScreenWorkingArea.Y + vertical;

            window.Top = windowTop;
            window.Left = windowLeft;
        }
        #endregion

        /// <summary>
        /// Only sets InScreen and a WPF startup mode, and assigns no Top or Left here. A value that
        /// matches no case leaves the window unchanged.
        /// </summary>
        public static void SetLocation(this WindowEx window, PeltaLinWindowStartupLocation startupLocation)
        {
            switch (startupLocation)
            {
                case PeltaLinWindowStartupLocation.CenterScreenOfPrimaryScreen:
                    window.InScreen = WindowInScreen.PrimaryScreen;
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;

                case PeltaLinWindowStartupLocation.BottomRightOfPrimaryScreen:
                    // WPF has no built-in bottom-right mode, so Manual is set and this method
                    // assigns no coordinates.
                    window.InScreen = WindowInScreen.BottomRightOfPrimaryScreen;
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    break;

                case PeltaLinWindowStartupLocation.CenterOwnerOfPrimaryScreen:
                    window.InScreen = WindowInScreen.PrimaryScreen;
                    // CenterOwner is paired with a screen target, so the owner decides the
                    // position within that screen.
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    break;

                case PeltaLinWindowStartupLocation.CenterScreenOfSecondScreen:
                    window.InScreen = WindowInScreen.SecondScreen;
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;

                case PeltaLinWindowStartupLocation.CenterOwnerOfSecondScreen:
                    window.InScreen = WindowInScreen.SecondScreen;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    break;

                case PeltaLinWindowStartupLocation.CenterScreen:
                    // The plain CenterScreen and CenterOwner cases select no particular screen and
                    // leave placement to WPF's own rule.
                    window.InScreen = WindowInScreen.Defualt;
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;

                case PeltaLinWindowStartupLocation.CenterOwner:
                    window.InScreen = WindowInScreen.Defualt;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    break;
            }
        }
    }
}
