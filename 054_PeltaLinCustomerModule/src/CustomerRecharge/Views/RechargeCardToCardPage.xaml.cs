/*
 * Code-behind for the card-to-card recharge page. When the page loads, it hands the window's
 * navigation service to its view model.
 */
using System.Windows;
using PeltaLin.CustomerModule.CustomerRecharge.ViewModels;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.CustomerModule.CustomerRecharge.Views
{
    /// <summary>
    /// RechargeCardToCardPage.xaml 的交互逻辑
    /// </summary>
    public partial class RechargeCardToCardPage : WindowPage
    {
        public RechargeCardToCardPage()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            if (DataContext is RechargeCardToCardViewModel viewModel)
            {
                // This runs only when DataContext is a RechargeCardToCardViewModel. Any other
                // DataContext, or null, skips it, and the base load still runs.
                viewModel.NavigationWindowService = this.NavigationWindowService;
            }
            base.OnLoaded();
        }
    }
}
