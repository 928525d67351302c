/*
 * Confirmation page that shows the total amount and reports whether the user confirmed. IsConfirm
 * becomes true only through the confirm button and stays null when the page is closed any other
 * way.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// MeiTuanMaiDanConfirmPage.xaml 的交互逻辑
    /// </summary>
    public partial class MeiTuanMaiDanConfirmPage : WindowPage
    {
        /// <summary>
        /// 确定
        /// </summary>
        public bool? IsConfirm { get; private set; }

        private MeiTuanMaiDanPaymentViewModel _meiTuanMaiDanPaymentViewModel;

        public MeiTuanMaiDanConfirmPage()
        {
            InitializeComponent();
        }

        public void SetPageData(MeiTuanMaiDanPaymentViewModel meiTuanMaiDanPaymentViewModel)
        {
            _meiTuanMaiDanPaymentViewModel = meiTuanMaiDanPaymentViewModel;
            DataContext = _meiTuanMaiDanPaymentViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // SetPageData must run before the page loads, since the total is read from the stored
            // view model here.
            TotalPayAmountTxt.Text = _meiTuanMaiDanPaymentViewModel.TotalAmount.ToString();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            IsConfirm = true;
            CloseWindow();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
