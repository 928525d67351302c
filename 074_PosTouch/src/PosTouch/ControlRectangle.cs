/*
 * Stores a control's position and size as integers, built either from a System.Drawing.Rectangle
 * or from a System.Windows.Rect.
 */
using System.Windows;
using System.Drawing;
using Newtonsoft.Json.Linq;

namespace PosTouch
{
    /// <summary>
    /// 表示控件矩形信息的类
    /// </summary>
    public class ControlRectangle
    {
        public int left { get; set; }
        public int top { get; set; }
        public int width { get; set; }
        public int height { get; set; }

        /// <summary>
        /// 通过 System.Drawing.Rectangle 类型构造
        /// </summary>
        public static ControlRectangle CreateByRectangle(Rectangle rect)
        {
            var newCR = new ControlRectangle();
            // Only the corner and size are kept; the right edge is left plus width and the bottom
            // is top plus height.
            newCR.left = rect.Left;
            newCR.top = rect.Top;
            newCR.width = rect.Width;
            newCR.height = rect.Height;

            return newCR;
        }

        public static ControlRectangle CreateByRect(Rect rect)
        {
            var newCR = new ControlRectangle();
            // Casting double to int truncates toward zero, so X 10.7 gives left 10 and X -2.5
            // gives -2.
            newCR.left = (int)rect.X;
            newCR.top = (int)rect.Y;
            newCR.width = (int)rect.Width;
            newCR.height = (int)rect.Height;

            return newCR;
        }
    }
}
