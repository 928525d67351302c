/*
 * Code-behind for a window page that edits quantities of several pending order items, bound to the
 * view model passed in. Confirm marks the result OK before closing, while close leaves the result
 * unchanged.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit
{
    /// <summary>
    /// MulPendingOrderItemQuantityEditPgae.xaml 的交互逻辑
    /// </summary>
    public partial class MulPendingOrderItemQuantityEditPgae : WindowPage
    {
        public MulPendingOrderItemQuantityEditPgae(PosTouch.ViewModels.ChineseFoodPage.PendingOrderItemQuantityEditViewModelV2 tempViewModel)
        {
            InitializeComponent();
            this.DataContext = tempViewModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Callers check for OK to learn the edits were confirmed; the close button skips this
            // assignment.
            this.DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
            this.CloseWindow();
        }
    }
}
