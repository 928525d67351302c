/*
 * Makes a WinForms control draggable inside its parent by attaching mouse handlers once per
 * control name. MouseDown records the grab point, MouseMove shifts the control by the pointer's
 * offset from that point and clamps it to the parent's size, and MouseUp ends the drag. Both
 * dictionaries are shared by all controls and keyed by Name.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PeltaLin.Infrastructure.Helpers
{
    public static class ControlDrag
    {
        /// <summary>
        /// Grab point in the control's own coordinates for each control name, read on every move to
        /// compute the offset.
        /// </summary>
        private static Dictionary<string, System.Drawing.Point> _locationList = new Dictionary<string, System.Drawing.Point>();
        private static Dictionary<string, bool> _isDownList = new Dictionary<string, bool>();

        public static void AddDrag(this Control control, bool isMoveY = true, bool isMoveX = true)
        {
            // A name already present means handlers are attached, so a repeat call for that name,
            // even from another control with the same Name, adds nothing.
            if (!_locationList.ContainsKey(control.Name))
            {
                _locationList.Add(control.Name, new System.Drawing.Point());
                _isDownList.Add(control.Name, false);

                control.Disposed += (object s, System.EventArgs ev) =>
                {
                    _locationList.Remove(control.Name);
                    _isDownList.Remove(control.Name);
                };

                control.MouseDown += (object s, MouseEventArgs ev) =>
                {
                    _isDownList[control.Name] = true;
                    _locationList[control.Name] = new System.Drawing.Point(ev.X, ev.Y);
                };

                control.MouseUp += (object s, MouseEventArgs ev) =>
                {
                    _isDownList[control.Name] = false;
                };

                control.MouseMove += (object s, MouseEventArgs ev) =>
                {
                    if (_isDownList[control.Name])
                    {
                        //控件右侧边界限制
                        var maxX = control.Parent.Width - control.Width;
                        var maxY = control.Parent.Height - control.Height;

                        //控件左侧边界限制
                        var newLeft = control.Left + ev.X - _locationList[control.Name].X;
                        // Example: parent width 500 and control width 100 give maxX 400; with Left
                        // 390, grab X 10 and pointer X 40, newLeft is 420 and is clamped to 400.
                        newLeft = newLeft < 0 ? 0 : newLeft;
                        newLeft = newLeft > maxX ? maxX : newLeft;

                        //控件上侧边界限制
                        var newTop = control.Top + ev.Y - _locationList[control.Name].Y;
                        newTop = newTop < 0 ? 0 : newTop;
                        newTop = newTop > maxY ? maxY : newTop;

                        control.Location = new System.Drawing.Point(isMoveX ? newLeft : control.Location.X, isMoveY ? newTop : control.Location.Y);

                        // 使得父控件每次刷新后都重新绘制子控件，解决bug
                        control.Parent?.Update();
                    }
                };
            }
        }
    }
}
