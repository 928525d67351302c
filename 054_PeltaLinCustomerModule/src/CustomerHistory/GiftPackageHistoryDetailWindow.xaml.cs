/*
 * Code-behind for a gift package history detail window whose delete button reverses the package
 * checkout through the view model and reports the outcome.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// GiftPackageHistoryDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GiftPackageHistoryDetailWindow : WindowEx
    {
        public GiftPackageHistoryDetailWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On success the window alerts, closes, and then calls RefreshAction so the list can
        /// reload. On failure it stays open and shows the message returned by RefundGiftPackage
        /// inside a localized format string.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is GiftPackageHistoryDetailViewModel)
            {
                GiftPackageHistoryDetailViewModel viewModel = this.DataContext as GiftPackageHistoryDetailViewModel;
                string Message;
                var result = viewModel.RefundGiftPackage(out Message);
                IMessageController msgServer = InstanceFactory.Current.GetInstance<IMessageController>();
                msgServer.SetOwner(this);
                if (result)
                {
                    msgServer.Alert("礼品包反结账成功！".Localize());
                    this.Close();
                    viewModel.RefreshAction?.Invoke();
                }
                else
                {
                    msgServer.Alert(string.Format("礼品包反结账失败:{0}".Localize(), Message).Localize());
                }
            }
        }

    }
}
