/*
 * Wraps a WinForms monitor object for WPF callers. It converts physical pixel rectangles to WPF
 * Rect and scales pixels to 96-DPI logical units. The static members AllScreens, FromHandle,
 * FromControl, FromPoint and PrimaryScreen each build a fresh wrapper around the WinForms screen
 * they find, and the four lookup methods return null when none is found. Every conversion asks the
 * GetDpi extension for the monitor's effective DPI on each call rather than caching it, and
 * divides 96 by that DPI to get the scale factor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit
{
    public class Screen
    {
        #region get from monitor

        /// <summary>
        /// This is never null: the only constructor rejects null, so every member can use it
        /// without a check.
        /// </summary>
        readonly System.Windows.Forms.Screen _winformScreen;

        /// <summary>
        /// Infers the taskbar side by comparing the working area with the full bounds. If the
        /// widths match, the taskbar is horizontal, and it is Top only when the working area starts
        /// below the top of the bounds. Otherwise it is Left when the working area starts right of
        /// the left of the bounds, else Right. The test uses the monitor's own bounds, so it also
        /// holds on a secondary monitor whose Left or Top is not 0. A monitor with no taskbar reports Bottom.
        /// </summary>
        public TaskBarLocation GetTaskBarLocation()
        {
            var tbl = TaskBarLocation.Bottom;
            // Example: bounds 0,0 1920x1080 with working area 0,0 1920x1040 give equal widths and
            // equal tops, so the result stays Bottom.
            var top = WorkingArea.Width == Bounds.Width;
            if (top)
            {
                if (WorkingArea.Top > Bounds.Top)
                {
                    tbl = TaskBarLocation.Top;
                }
            }
            else
            {
                // Example: a working area Left of 48 against a bounds Left of 0 means the taskbar
                // takes the left edge. An equal Left means it is on the right.
                if (WorkingArea.Left > Bounds.Left)
                {
                    tbl = TaskBarLocation.Left;
                }
                else
                {
                    tbl = TaskBarLocation.Right;
                }
            }

            return tbl;
        }

        /// <summary>
        /// This is an iterator, so the WinForms list is read and wrappers are created only when the
        /// result is enumerated, and again on each enumeration.
        /// </summary>
        public static IEnumerable<Screen> AllScreens()
        {
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                yield return new Screen(screen);
            }
        }

        public static Screen FromHandle(IntPtr handle)
        {
            var screen = System.Windows.Forms.Screen.FromHandle(handle);
            if (screen != null)
                return new Screen(screen);

            return null;
        }

        /// <summary>
        /// 获取某个控件当前所在的监视器。
        /// 注意：某个控件只能在某一时刻处于某一个监视器，但某一个控件一定有(>=1)个监视器内容有它的图像。
        /// </summary>
        public static Screen FromControl(UIElement control)
        {
            if (control == null)
                return null;

            // When WindowUtility yields no handle value, no monitor can be looked up and the
            // method returns null.
            var hwnd = WindowUtility.GetWindowHandle(control);
            if (hwnd.HasValue)
            {
                var screen = System.Windows.Forms.Screen.FromHandle(hwnd.Value);
                if (screen != null)
                    return new Screen(screen);
            }

            return null;
        }

        public static Screen FromPoint(Point point)
        {
            // No DPI scaling is applied, so the point must already be in the pixel coordinates
            // WinForms uses. Math.Round rounds halves to even, so 10.5 becomes 10 and 11.5 becomes
            // 12.
            var x = (int)Math.Round(point.X);
            var y = (int)Math.Round(point.Y);
            var p = new System.Drawing.Point(x, y);
            var screen = System.Windows.Forms.Screen.FromPoint(p);
            if (screen != null)
                return new Screen(screen);

            return null;
        }

        public static Screen PrimaryScreen
        {
            // Builds a new wrapper on every read, so two reads are never the same object, even for
            // the same monitor.
            get { return new Screen(System.Windows.Forms.Screen.PrimaryScreen); }
        }

        private Screen(System.Windows.Forms.Screen screen)
        {
            if (screen == null)
            {
                throw new ArgumentNullException("screen");
            }
            this._winformScreen = screen;
        }

        /// <summary>
        /// DPI 不是一个死值。它是随着当前Monitor变化的，所以必须实时获取。
        /// X方向的逻辑DPI（推荐使用）
        /// </summary>
        public uint DpiX
        {
            get
            {
                uint dpiX = 0;
                uint dpiY = 0;
                // Queried on every read. GetDpi begins from 96 and assigns fallback values when
                // the platform call throws, so both outputs are always set.
                _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
                return dpiX;
            }
        }

        /// <summary>
        /// DPI 不是一个死值。它是随着当前Monitor变化的，所以必须实时获取。
        /// Y方向的逻辑DPI（推荐使用）
        /// </summary>
        public uint DpiY
        {
            get
            {
                uint dpiX = 0;
                uint dpiY = 0;
                _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
                return dpiY;
            }
        }

        public Rect LogicalBounds
        {
            get
            {
                var bounds = this.Bounds;
                uint dpiX;
                uint dpiY;
                _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
                // Example: at 144 DPI the factor is 96/144, so pixel bounds 0,0 to 2880,1620
                // become 0,0 to 1920,1080. Both corners are scaled, so a monitor's Left and Top
                // shrink too.
                var xFactor = 96.0 / dpiX;
                var yFactor = 96.0 / dpiY;
                var topLeft = new Point(bounds.TopLeft.X * xFactor, bounds.TopLeft.Y * yFactor);
                var bottomRight = new Point(bounds.BottomRight.X * xFactor, bounds.BottomRight.Y * yFactor);
                return new Rect(topLeft, bottomRight);
            }
        }

        public Rect LogicalWorkingArea
        {
            get
            {
                // Same scaling as LogicalBounds, but applied to the area the taskbar leaves free.
                var workingArea = this.WorkingArea;
                uint dpiX;
                uint dpiY;
                _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
                var xFactor = 96.0 / dpiX;
                var yFactor = 96.0 / dpiY;
                var topLeft = new Point(workingArea.TopLeft.X * xFactor, workingArea.TopLeft.Y * yFactor);
                var bottomRight = new Point(workingArea.BottomRight.X * xFactor, workingArea.BottomRight.Y * yFactor);
                return new Rect(topLeft, bottomRight);
            }
        }

        /// <summary>
        /// 物理分辨率
        /// </summary>
        public Rect Bounds
        {
            get
            {
                // Copied unscaled, so this value is in physical pixels even where WPF works in
                // logical units.
                var value = _winformScreen.Bounds;
                var bounds = GetRect(value);
                return bounds;
            }
        }

        /// <summary>
        /// 物理分辨率
        /// </summary>
        public Rect WorkingArea
        {
            get
            {
                var value = _winformScreen.WorkingArea;
                var bounds = GetRect(value);
                return bounds;
            }
        }

        public bool IsPrimary
        {
            get { return this._winformScreen.Primary; }
        }

        public string DeviceName
        {
            get { return this._winformScreen.DeviceName; }
        }

        public Point ToLogicalPoint(System.Drawing.Point point)
        {
            uint dpiX;
            uint dpiY;
            _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
            var xFactor = 96.0 / dpiX;
            var yFactor = 96.0 / dpiY;
            // Uses this monitor's DPI regardless of which monitor the point actually lies on.
            var p = new Point(point.X * xFactor, point.Y * yFactor);
            return p;
        }

        public Point ToLogicalPoint(Point point)
        {
            uint dpiX;
            uint dpiY;
            _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
            var xFactor = 96.0 / dpiX;
            var yFactor = 96.0 / dpiY;
            var p = new Point(point.X * xFactor, point.Y * yFactor);
            return p;
        }

        /// <summary>
        /// 虚拟像素转换成和分辨率无关的统一WPF的逻辑大小 —— 站在想象中的400%DPI显示器角度来看Windows，就是Windows中的逻辑分辨率。
        /// （可能是小于96DPI，所以小于宽屏1280分辨率）
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public Rect ToLogicalRect(Rect bounds)
        {
            uint dpiX;
            uint dpiY;
            // Example: a 1000x500 pixel rectangle at 120 DPI is scaled by 0.8 on both axes to
            // 800x400 logical units.
            _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
            var xFactor = 96.0 / dpiX;
            var yFactor = 96.0 / dpiY;
            var topLeft = new Point(bounds.TopLeft.X * xFactor, bounds.TopLeft.Y * yFactor);
            var bottomRight = new Point(bounds.BottomRight.X * xFactor, bounds.BottomRight.Y * yFactor);
            return new Rect(topLeft, bottomRight);
        }

        #endregion

        private Rect GetRect(System.Drawing.Rectangle value)
        {
            // A straight int-to-double copy of position and size, with no scaling.
            return new Rect
            {
                X = value.X,
                Y = value.Y,
                Width = value.Width,
                Height = value.Height
            };
        }

        #region 通过Monitor取分辨率信息

        /// <summary>
        /// 转换窗口宽高不会随着缩放而缩放
        /// </summary>
        internal Size ToLogicalPoint(System.Drawing.Size size)
        {
            uint dpiX;
            uint dpiY;
            _winformScreen.GetDpi(DpiType.Effective, out dpiX, out dpiY);
            var xFactor = 96.0 / dpiX;
            var yFactor = 96.0 / dpiY;
            // Returns a Size, not a Point. Example: 1280x720 at 120 DPI becomes 1024x576.
            return new Size(size.Width * xFactor, size.Height * yFactor);
        }


        #endregion
    }
}
