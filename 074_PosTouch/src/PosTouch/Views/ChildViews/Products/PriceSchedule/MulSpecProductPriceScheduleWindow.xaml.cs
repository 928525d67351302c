/*
 * A dialog window for a multi-spec product price schedule. The constructor binds the given view
 * model and gives it a reference back to this window. On every size change, the window recenters
 * itself over its owner, or over the application's main window when there is no owner. Once its
 * grid loads, it focuses and selects the first text box found inside the product item list.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.WPFControls;
using PosTouch.ViewModels.Products;
using PosTouch.Views.ChildViews.Products.NewProductEditor;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace PosTouch.Views.ChildViews.Products.PriceSchedule
{
    /// <summary>
    /// MulSpecProductPriceScheduleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MulSpecProductPriceScheduleWindow : WindowEx
    {
        public MulSpecProductPriceScheduleWindow(MulSpecProductPriceScheduleViewModel mulSpecProductPriceScheduleViewModel)
        {
            InitializeComponent();
            // A null model leaves the window without a DataContext instead of throwing.
            if (mulSpecProductPriceScheduleViewModel != null)
            {
                mulSpecProductPriceScheduleViewModel.MulSpecProductWindow = this;
                this.DataContext = mulSpecProductPriceScheduleViewModel;
            }
        }
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Window owner = Owner ?? (Application.Current != null ? Application.Current.MainWindow : null);
            // Centering is skipped while the owner's position is not a finite number or the owner
            // has no laid-out size yet.
            if (owner == null || double.IsNaN(owner.Left) || double.IsInfinity(owner.Left) || double.IsNaN(owner.Top) || double.IsInfinity(owner.Top) || owner.ActualWidth <= 0 || owner.ActualHeight <= 0) return;
            // Example: an owner 1024 wide at Left 100 and this window 600 wide give left = (1024 -
            // 600) / 2 + 100 = 312.
            double left = (owner.ActualWidth - ActualWidth) / 2 + owner.Left;
            double top = (owner.ActualHeight - ActualHeight) / 2 + owner.Top;
            // Results that are not finite or fall outside the Int32 range are dropped, and the
            // window keeps its current position.
            if (double.IsNaN(left) || double.IsInfinity(left) || left < Int32.MinValue || left > Int32.MaxValue || double.IsNaN(top) || double.IsInfinity(top) || top < Int32.MinValue || top > Int32.MaxValue) return;
            Left = left;
            Top = top;
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred to Loaded dispatcher priority, so the search runs after pending layout
            // work, when the item text boxes exist in the visual tree.
            PeltalinApplication.BeginInvoke(
                             () =>
                             {
                                 var tb = VisualTreeHelperEx.FindVisualChild<TextBox>(icProductItems);
                                 if (tb != null)
                                 {
                                     tb.Focus();
                                     tb.SelectAll();
                                 }
                             }, DispatcherPriority.Loaded);
        }
    }
}
