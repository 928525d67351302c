using PosBar;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// 虚拟控件帮助类(用于设置某个基类型控件的虚拟属性的扩展。如果该控件为实现了IVritualControl且未启用虚拟属性，则在设置的时候转为设置其基类型的属性)。
    /// </summary>
    internal static class VirtualControlExtension
    {
        /// <summary>
        /// 获取控件的边界矩形。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static Rectangle GetBounds(this Control ctr)
        {
            // Every accessor below follows the same rule. An IVritualControl uses its V
            // properties, and any other control uses the real Control property. Whether the V
            // properties are virtual or forward to the real control is decided by the
            // implementation.
            IVritualControl vctr = ctr as IVritualControl;
            return vctr != null ? new Rectangle(vctr.VLocation, vctr.VSize) : ctr.Bounds;
        }

        /// <summary>
        /// 获取控件的 X 轴坐标。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static int GetLeft(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            return vctr != null ? vctr.VLocation.X : ctr.Left;
        }

        /// <summary>
        /// 获取控件的 Y 坐标。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static int GetTop(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            return vctr != null ? vctr.VLocation.Y : ctr.Top;
        }

        /// <summary>
        /// 获取控件的右边缘。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static int GetRight(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            // The right edge is computed as X + VWidth, which matches Control.Right for the same
            // bounds.
            return vctr != null ? vctr.VLocation.X + vctr.VWidth : ctr.Right;
        }

        /// <summary>
        /// 获取控件的底边缘。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static int GetBottom(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            return vctr != null ? vctr.VLocation.Y + vctr.VHeight : ctr.Bottom;
        }

        /// <summary>
        /// 获取控件的宽度。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static int GetWidth(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            return vctr != null ? vctr.VWidth : ctr.Width;
        }

        /// <summary>
        /// 设置控件的宽度。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="width">控件的宽度。</param>
        public static void SetWidth(this Control ctr, int width)
        {
            IVritualControl vctr = ctr as IVritualControl;
            // A virtual control's width is changed only in its stored size, and the window is not
            // resized.
            if (vctr != null) vctr.VWidth = width; else ctr.Width = width;
        }

        /// <summary>
        /// 获取控件的高度。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static int GetHeight(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            return vctr != null ? vctr.VHeight : ctr.Height;
        }

        /// <summary>
        /// 设置控件的高度。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="height">控件的高度。</param>
        public static void SetHeight(this Control ctr, int height)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) vctr.VHeight = height; else ctr.Height = height;
        }

        /// <summary>
        /// 获取控件的左上角坐标。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static Point GetLocation(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) return vctr.VLocation;
            else return ctr.Location;
        }

        /// <summary>
        /// 设置控件的左上角坐标。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="location">控件的左上角坐标。</param>
        public static void SetLocation(this Control ctr, Point location)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) vctr.VLocation = location; else ctr.Location = location;
        }

        /// <summary>
        /// 设置控件的左上角坐标。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="x">控件的左上角横坐标。</param>
        /// <param name="y">控件的左上角纵坐标。</param>
        public static void SetLocation(this Control ctr, int x, int y)
        {
            SetLocation(ctr, new Point(x, y));
        }

        /// <summary>
        /// 获取控件的大小。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static Size GetSize(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) return vctr.VSize;
            else return ctr.Size;
        }

        /// <summary>
        /// 设置控件的大小。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="size">控件的大小。</param>
        public static void SetSize(this Control ctr, Size size)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) vctr.VSize = size; else ctr.Size = size;
        }

        /// <summary>
        /// 设置控件的大小。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="width">控件的宽度。</param>
        /// <param name="height">控件的高度。</param>
        public static void SetSize(this Control ctr, int width, int height)
        {
            SetSize(ctr, new Size(width, height));
        }

        /// <summary>
        /// 获取控件的文本。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static string GetText(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) return vctr.VText;
            else return ctr.Text;
        }

        /// <summary>
        /// 设置控件的文本。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="text">控件的文本。</param>
        public static void SetText(this Control ctr, string text)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) vctr.VText = text; else ctr.Text = text;
        }

        /// <summary>
        /// 获取控件是否可见。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <returns></returns>
        public static bool GetVisible(this Control ctr)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) return vctr.VVisible;
            else return ctr.Visible;
        }

        /// <summary>
        /// 设置控件是否可见。
        /// </summary>
        /// <param name="ctr">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="visible">控件是否可见。</param>
        public static void SetVisible(this Control ctr, bool visible)
        {
            IVritualControl vctr = ctr as IVritualControl;
            if (vctr != null) vctr.VVisible = visible; else ctr.Visible = visible;
        }

        /// <summary>
        /// 设置控件的ToolTip提示信息。
        /// </summary>
        /// <param name="ctr">ToolTip控件。</param>
        /// <param name="c">一个 <see cref="System.Windows.Forms.Control"/>。</param>
        /// <param name="title">提示信息。</param>
        public static void SetVToolTip(this ToolTip ctr, Control c, string title)
        {
            IVritualControl vctr = c as IVritualControl;
            // A virtual control keeps its own tooltip and title because it may have no window for
            // ToolTip to attach to.
            if (vctr != null) vctr.SetVToolTip(ctr, title); else ctr.SetToolTip(c, title);
        }

        #region Advanced
        static readonly MethodInfo setStateMethod;

        static VirtualControlExtension()
        {
            // SetState is a non-public method found by reflection. If it is missing,
            // setStateMethod is null and SetControlState throws.
            setStateMethod = typeof(Control).GetMethod("SetState", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
        }

        internal static void SetControlState(Control ctr, int state, bool value)
        {
            // Changes the control's internal state bit directly. This skips the public Visible
            // setter and its layout and events.
            setStateMethod.Invoke(ctr, new object[] { state, value });
        }

        /// <summary>
        /// 获取虚拟空间的详细描述。
        /// </summary>
        /// <param name="ctr">一个 <see cref="IVritualControl"/>。</param>
        public static string ToString(IVritualControl ctr)
        {
            // The name is empty for implementations that are not Controls. The Area shows left,
            // top, right, bottom, not the width and height.
            string name = (object)ctr is Control ? ((Control)(object)ctr).Name : string.Empty;
            return string.Format("{0} Name:{1} VText:{2} Area:[{3},{4},{5},{6}]", ctr.GetType().Name, name, ctr.VText, ctr.VLocation.X, ctr.VLocation.Y, ctr.VLocation.X + ctr.VSize.Width, ctr.VLocation.Y + ctr.VSize.Height);
        }
        #endregion

        /// <summary>
        /// 重设Repeater中的项目位置。
        /// </summary>
        public static void ResetListLocations(this Repeater repeater, bool onlyVisible)
        {
            int y = 0;

            foreach (Control c in repeater.Controls)
            {
                // With onlyVisible set, hidden items are skipped and take no space, so the visible
                // items stay packed together.
                if (!onlyVisible || c.GetVisible())
                {
                    c.SetLocation(0, y);
                    c.SetWidth(repeater.Width);
                    // Each item starts one pixel below the previous item's bottom. Example: items
                    // 30 high land at y = 0, 31, 62.
                    y = GetBottom(c) + 1;
                }
            }
        }
    }
}
