using System.Windows.Controls;

namespace PosTouch.Views
{
    /// <summary>
    /// The header the main pages (restaurant floor, leisure board) render into their header area, bound to
    /// the shopping cart's header view model.
    /// </summary>
    public partial class MainPageHeader : UserControl, IWPFView
    {
        public MainPageHeader()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }
    }
}
