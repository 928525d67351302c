using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PosTouch.Views.ChildViews.MenuViews;

namespace PosTouch.Views.ChildViews.MessageCenter
{
    /// <summary>
    /// The message-centre menu as a Windows Forms view (MenuControl pops it up over the message
    /// centre's view model): the WPF MessageCenterMenuView hosted in an ElementHost, bound to the
    /// view model given. Held in no part: written from its caller.
    /// </summary>
    public class MessageCenterMenu : UserControl, IWinFormView
    {
        private readonly MessageCenterMenuView menuView = new MessageCenterMenuView();

        public MessageCenterMenu()
        {
            Size = new Size(240, 200);
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = menuView });
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null)
            {
                menuView.DataContext = viewModel;
            }
        }
    }
}
