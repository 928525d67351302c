using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 异常挂单数据 (the branch device settings' "查看异常挂单数据"): the held orders left without a
    /// table status, on its own AbnormalPendingOrderViewModel.
    /// </summary>
    public partial class AbnormalPendingOrderPage : WindowPage
    {
        public AbnormalPendingOrderPage()
        {
            InitializeComponent();
            DataContext = new AbnormalPendingOrderViewModel();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
