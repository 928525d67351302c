/*
 * Code-behind for a window page that collects a remark for an operation on several pending order
 * items. The print checkbox shows only when the view model's reason type is Refund. Confirm may
 * require a non-empty remark before it returns OK.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit
{
    /// <summary>
    /// MulPendingOrderItemRemarkPage.xaml 的交互逻辑
    /// </summary>
    public partial class MulPendingOrderItemRemarkPage : WindowPage
    {
        public MulPendingOrderItemRemarkPage(MulPendingOrderItemRemarkViewModel tempViewModel)
        {
            InitializeComponent();
            this.DataContext = tempViewModel;
            if (tempViewModel.UserOperationReasonType == UserOperationReasonType.Refund)
            {
                cbPrint.Visibility = Visibility.Visible;
            }
            else
            {
                cbPrint.Visibility = Visibility.Collapsed;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }

        /// <summary>
        /// When the data context is not a MulPendingOrderItemRemarkViewModel, the remark check is
        /// skipped and the page still closes with OK.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var dc = DataContext as MulPendingOrderItemRemarkViewModel;
            if (dc != null)
            {
                IUserConfigRepository irp = ObjectsContainer.GetObject<IUserConfigRepository>();
                // The requirement is on only when the user config value for
                // ReturnBackItemReasonRequired equals "1"; any other value lets an empty remark
                // through.
                bool isMustInput = irp.EqualsValue(UserConfigKeys.ReturnBackItemReasonRequired, "1");
                // The check runs for every reason type, not only refunds. A failing check shows
                // the prompt and keeps the page open with no result set.
                if (isMustInput && string.IsNullOrEmpty(dc.Remark))
                {
                    AppMessageBox.Show("请填写退菜原因！");
                    return;
                }
            }
            this.DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
            this.CloseWindow();

        }
    }
}
