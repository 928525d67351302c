/*
 * A promotion options view whose confirm button runs the view model's confirm command, passing
 * this control as the parameter, and then closes the host window.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectPromotionOptionView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPromotionOptionView : UserControlEx
    {
        public SelectPromotionOptionView()
        {
            InitializeComponent();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            var vm = btnConfirm.DataContext as PromotionOptionsViewModel;
            if (vm is not null)
                vm.ConfirmCommand.Execute(this);
            // The window closes even when the button's DataContext is not a
            // PromotionOptionsViewModel.
            Window.GetWindow(this)?.Close();
        }
    }
}
