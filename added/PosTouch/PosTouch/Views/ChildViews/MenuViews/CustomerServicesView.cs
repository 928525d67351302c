using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace PosTouch.Views.ChildViews.MenuViews
{
    /// <summary>
    /// The customer-service menu as a Windows Forms control (MenuControl pops it up): the WPF
    /// CustomerServicesViewForWPF hosted in an ElementHost. Held in no part: written from its caller.
    /// </summary>
    public class CustomerServicesView : UserControl
    {
        public CustomerServicesView()
        {
            Size = new Size(240, 160);
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new CustomerServicesViewForWPF() });
        }
    }
}
