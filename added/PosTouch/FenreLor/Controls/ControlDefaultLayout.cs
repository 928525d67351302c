using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace FenreLor.Controls
{
    /// <summary>
    /// A panel layout (MetroScrollablePanel.SetLayoutEngine): in list mode the visible rows are stacked
    /// top to bottom at the panel's width, each at its own height; else the panel's own layout
    /// (BaseLayout) places them.
    /// </summary>
    public class ControlDefaultLayout : LayoutEngine
    {
        public LayoutEngine BaseLayout { get; set; }

        public bool UseListMode { get; set; }

        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            var parent = container as Control;
            if (!UseListMode || parent == null)
            {
                return BaseLayout != null && BaseLayout.Layout(container, layoutEventArgs);
            }
            int y = parent.Padding.Top;
            foreach (Control control in parent.Controls)
            {
                if (!control.Visible)
                {
                    continue;
                }
                control.SetBounds(parent.Padding.Left, y, parent.ClientSize.Width - parent.Padding.Horizontal, control.Height);
                y += control.Height + control.Margin.Vertical;
            }
            return parent.AutoSize;
        }
    }
}
