using System.Windows.Controls;

namespace PosTouch.Views
{
    /// <summary>
    /// The back-office shortcut dialog's view (BackOfficeShortcutPage hosts it): the question, with
    /// confirm and cancel bound to BackOfficeShortcutViewModel. Held in no part; written from its page.
    /// </summary>
    public partial class BackOfficeShortcutView : UserControl, IWPFView
    {
        public BackOfficeShortcutView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            DataContext = viewModel;
        }
    }
}
