/*
 * Code-behind for the refund window. It binds the given refund view model, and on load it passes
 * the window's navigation service to that view model. It also keeps the amount box in step with
 * the refund option chosen in the combo box.
 */
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.Views
{
    /// <summary>
    /// PrivilegeCardRefundWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrivilegeCardRefundWindow : WindowPage
    {
        private PrivilegeCardRefundViewModel Model;

        public PrivilegeCardRefundWindow()
        {
            InitializeComponent();
        }

        public PrivilegeCardRefundWindow(PrivilegeCardRefundViewModel privilegeCardRefundViewModel)
        {
            InitializeComponent();
            this.Model = privilegeCardRefundViewModel;
            this.DataContext = Model;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Requires the constructor that takes a model, since Model is dereferenced directly.
            Model.navigationWindowService = NavigationWindowService;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext is PrivilegeCardRefundViewModel)
            {
                var context = this.DataContext as PrivilegeCardRefundViewModel;
                // Index 0 fixes RefundAmount to BuyPrice and locks txtAmount. Any other index only
                // unlocks the box and leaves the current amount in place.
                if (context.SelectedIndex == 0)
                {
                    this.txtAmount.IsReadOnly = true;
                    context.RefundAmount = context.BuyPrice;
                }
                else
                {
                    this.txtAmount.IsReadOnly = false;
                }
            }
        }
    }
}
