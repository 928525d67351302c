using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The till's notice window (ShowWindowForSystemMessage: the bulletin list with the window's width and height),
    /// opened by the main window for the store's pushed popups and stored bulletins: each bulletin's title and
    /// message, and its url where it has one. Held in no part.
    /// </summary>
    public class frmSystemMessage : Form
    {
        private readonly ListBox lstBulletins;

        public frmSystemMessage(List<PopupMessage> bulletins, int width, int height)
        {
            Text = "通知";
            Size = new Size(width, height);
            lstBulletins = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
            foreach (var bulletin in bulletins)
            {
                lstBulletins.Items.Add(string.Join("  ", new[] { bulletin.title, bulletin.message, bulletin.url }.Where(o => !string.IsNullOrEmpty(o))));
            }
            Controls.Add(lstBulletins);
        }
    }
}
