/*
 * Code-behind for a dialog where a refund amount is entered for one paid payment. The entered
 * amount is kept only when the keyboard confirm closes the window. Any other close sets
 * PendingRefundAmount back to null.
 */
using PeltaLin.UIKit.Commands;
namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// InputRefundAmountPage.xaml 的交互逻辑
    /// </summary>
    public partial class InputRefundAmountPage
    {
        private bool _isConfirm;
        private PaidPaymentViewModel _paidPaymentViewModel;
        public InputRefundAmountPage()
        {
            InitializeComponent();
            Keyboard.ConfirmCommand = new RelayCommand(Confirm);
        }

        /// <summary>
        /// 设置页面数据
        /// </summary>
        /// <param name="paidPaymentViewModel"></param>
        internal void SetPageData(PaidPaymentViewModel paidPaymentViewModel)
        {
            _paidPaymentViewModel = paidPaymentViewModel;
            DataContext = _paidPaymentViewModel;
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Cleared on each load so an earlier confirm does not carry over when the page is
            // shown again.
            _isConfirm = false;
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            if (!_isConfirm && _paidPaymentViewModel != null)
            {
                _paidPaymentViewModel.PendingRefundAmount = null;
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void Confirm()
        {
            // The flag is true only while CloseWindow runs. A close handled within that call keeps
            // the amount, and any later close finds the flag false again.
            _isConfirm = true;
            CloseWindow();
            _isConfirm = false;
        }
    }
}
