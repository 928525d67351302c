using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.ViewModel.FastScanCouponCode;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The fast coupon scan (held in no part; written for FastScanCouponCodeViewModel): the code is checked with
    /// the chosen coupon kind; a code of one use is consumed at once, a code of several uses waits for the
    /// quantity and a second 核销.
    /// </summary>
    public partial class FastScanCouponCodeWindow : WindowEx
    {
        private readonly FastScanCouponCodeViewModel viewModel;
        private string checkedCode;

        internal FastScanCouponCodeWindow(FastScanCouponCodeViewModel viewModel)
        {
            InitializeComponent();
            DataContext = this.viewModel = viewModel;
            Loaded += (sender, e) => txtCode.Focus();
        }

        /// <summary>Whether a coupon was consumed here.</summary>
        internal bool IsConsumed { get; private set; }

        private void CodeKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Scan();
            }
        }

        private void ScanClick(object sender, RoutedEventArgs e)
        {
            Scan();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Scan()
        {
            var item = viewModel.SelectCouponTypeItem;
            var code = txtCode.Text?.Trim();
            if (item == null || string.IsNullOrEmpty(code))
            {
                return;
            }
            var owner = new BaseWindowOwner(this);
            string msg;
            bool consumed;
            if (checkedCode == code)
            {
                consumed = item.OnScan(owner, code, out msg);
            }
            else
            {
                consumed = item.BeforeScan(owner, code, out msg);
                if (consumed && !(item.MaxConsume == 1 && item.GetIsEditQuantity()))
                {
                    // checked: its name and uses are shown, the cashier confirms the quantity
                    checkedCode = code;
                    return;
                }
            }
            checkedCode = null;
            if (consumed)
            {
                IsConsumed = true;
                Close();
                return;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert(msg);
            }
        }
    }
}
