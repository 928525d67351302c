using System.Drawing;
using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// A drop-down popup holding one control (MenuControl's customer-service and message-centre
    /// menus): shown under the anchor it is given and closed when it loses focus. Part of the
    /// FenreLor control library that no part holds; written from its caller.
    /// </summary>
    public class MetroPopup : ToolStripDropDown
    {
        public MetroPopup(Control content)
        {
            Content = content;
            Margin = Padding.Empty;
            Padding = Padding.Empty;
            AutoSize = false;
            var host = new ToolStripControlHost(content) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false };
            Size = content.Size;
            host.Size = content.Size;
            Items.Add(host);
        }

        public Control Content { get; private set; }

        /// <summary>Shows the popup under an anchor whose top-left corner is at location (screen) and which is anchorHeight high.</summary>
        public void Show(Point location, int anchorHeight)
        {
            Show(new Point(location.X, location.Y + anchorHeight));
        }
    }
}
