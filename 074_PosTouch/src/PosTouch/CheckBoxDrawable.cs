/*
 * Paints a CheckBox as a 12-pixel square near the left edge of the given area, centred vertically,
 * and adds a tick inside it when the box is checked. DrawControl returns false for any other
 * control, so a caller can offer the control to another drawable.
 */
using PosBar;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// CheckBox绘图类。
    /// </summary>
    internal class CheckBoxDrawable : IControlDrawable
    {
        public bool DrawControl(Graphics g, Control control, Rectangle clientArea)
        {
            // Only CheckBox instances are handled; the pattern match both tests the type and gives
            // the typed reference passed on to DrawLines.
            if (control is CheckBox cb)
            {
                DrawLines(g, cb, clientArea);
                return true;
            }
            return false;
        }

        private void DrawLines(Graphics g, CheckBox control, Rectangle clientArea)
        {
            #region
            /*
            *            ---  0
            *           |   |
            *           |   |
            *          12    12
            *           |   |
            *           |   |
            *            ---  12
            *    topY:(如果只有一行CheckBox 那么就是线性对称的,否则不是)
            *    leftX:
            */

            int len = 12;
            int x = (int)(clientArea.Left + 2);
            // Centres the box vertically: in an area 30 pixels high, y = Top + (30 - 12) / 2 = Top
            // + 9.
            int y = (int)(clientArea.Top + (clientArea.Height - len) / 2);

            using (Brush b = new SolidBrush(Color.Black))
            {
                using (Pen pen = new Pen(b))
                {
                    g.DrawRectangle(pen, new Rectangle(x, y, len, len));
                    if (control.Checked)
                    {
                        //横坐标偏移
                        Point p1 = new Point(x + 2, y + 6);
                        Point p2 = new Point(x + 5, y + 9);
                        Point p3 = new Point(x + 10, y + 4);
                        // The tick runs from (2,6) down to (5,9) and up to (10,4) relative to the
                        // box corner, so it stays inside the 12-pixel square.
                        g.DrawLines(pen, new Point[] { p1, p2, p3 });

                    }
                }
            }
            #endregion
        }
    }
}
