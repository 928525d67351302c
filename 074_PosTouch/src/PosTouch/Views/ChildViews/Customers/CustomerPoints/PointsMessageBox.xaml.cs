/*
 * Code-behind for a points message box. It binds a PointsMessageBoxViewModel, keeps it in a field
 * and opens a help hyperlink's target when the link is pressed.
 */
using PosTouch.ViewModels.Customers.CustomerPoints;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Customers.CustomerPoints
{
    /// <summary>
    /// Interaction logic for PointsMessageBox.xaml
    /// </summary>
    public partial class PointsMessageBox : UserControl, IWPFView
    {
        public PointsMessageBox()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Set only by ViewBinding. A null or another type leaves both this field and the data
        /// context unchanged.
        /// </summary>
        PointsMessageBoxViewModel tempViewModel;
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is PointsMessageBoxViewModel)
            {
                tempViewModel = viewModel as PointsMessageBoxViewModel;
                this.DataContext = tempViewModel;
            }
        }

        private void linkHelp_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            // The link's absolute URI goes to Process.Start instead of being followed inside the
            // control. This runs on mouse-down, before any click.
            Process.Start(new ProcessStartInfo(link.NavigateUri.AbsoluteUri));
        }
    }
}
