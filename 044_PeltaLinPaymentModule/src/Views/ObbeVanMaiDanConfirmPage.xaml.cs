/*
 * Asks the user to confirm a payment total. OnLoaded copies TotalAmount from the view model set by
 * SetPageData, which therefore must be called first. IsConfirm is set to true only by the confirm
 * button, so any other close leaves it null.
 */
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ObbeVanMaiDanConfirmPage.xaml 的交互逻辑
    /// </summary>
    public partial class ObbeVanMaiDanConfirmPage : WindowPage
    {
        /// <summary>
        /// 确定
        /// </summary>
		public bool? IsConfirm { get; private set; }

        private ObbeVanMaiDanPaymentViewModel _obbeVanMaiDanPaymentViewModel;

        public ObbeVanMaiDanConfirmPage()
        {
            InitializeComponent();
        }

        public void SetPageData(ObbeVanMaiDanPaymentViewModel obbeVanMaiDanPaymentViewModel)
        {
            _obbeVanMaiDanPaymentViewModel = obbeVanMaiDanPaymentViewModel;
            DataContext = _obbeVanMaiDanPaymentViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            TotalPayAmountTxt.Text = _obbeVanMaiDanPaymentViewModel.TotalAmount.ToString();
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            IsConfirm = true;
            CloseWindow();
        }

        /// <summary>
        /// Closing here leaves IsConfirm unchanged.
        /// </summary>
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
