/*
 * WindowEx dialog for transferring a recharge card to another card. The static ShowDialog creates
 * the window, binds it to the view model and gives the view model a window reference for as long
 * as ShowDialogEx runs. It clears that reference in the finally block, and unlike the search
 * windows it sets no focus.
 */
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Customers.RechargeCard;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard
{
    /// <summary>
    /// RechargeCardToCardWindow.xaml 的交互逻辑；充值卡转卡窗口。
    /// </summary>
    public partial class RechargeCardToCardWindow : WindowEx
    {
        public RechargeCardToCardWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(RechargeCardToCardViewModel rechargeCardToCardViewModel)
        {
            try
            {
                var window = new RechargeCardToCardWindow();
                window.DataContext = rechargeCardToCardViewModel;
                rechargeCardToCardViewModel.window = window;
                return window.ShowDialogEx();
            }
            finally
            {
                rechargeCardToCardViewModel.window = null;
            }
        }
    }
}
