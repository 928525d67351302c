using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views
{
    /// <summary>
    /// The header customizing dialog's view (CustomizeHeaderPage hosts it): one check box per column of
    /// the retail grid (checked when shown), with save and cancel bound to RetailVersionGridViewModel.
    /// Held in no part; written from its page.
    /// </summary>
    public partial class CustomizeHeaderView : UserControl, IWPFView
    {
        public CustomizeHeaderView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            DataContext = viewModel;
        }

        private void Column_Click(object sender, RoutedEventArgs e)
        {
            var box = sender as CheckBox;
            (DataContext as RetailVersionGridViewModel)?.SetShow(box?.DataContext as RetailVersionGridColumn, box?.IsChecked == true);
        }
    }
}
