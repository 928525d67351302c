using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.ViewModel.FastScanCouponCode;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The consumed coupons of an order (held in no part; written for FastConsumeCouponListViewModel): the ones
    /// checked are given back once the caller's checks allow it; those given back leave the list, and a refusal
    /// is shown with its coupon.
    /// </summary>
    public partial class FastConsumeCouponListWindow : WindowEx
    {
        private readonly FastConsumeCouponListViewModel viewModel;

        internal FastConsumeCouponListWindow(FastConsumeCouponListViewModel viewModel)
        {
            InitializeComponent();
            DataContext = this.viewModel = viewModel;
        }

        private void CancelCouponsClick(object sender, RoutedEventArgs e)
        {
            string msg;
            if (viewModel.Check(out msg))
            {
                System.Collections.Generic.Dictionary<FastConsumeItemViewModel, string> errors, success;
                viewModel.OnCancelCoupons(out errors, out success);
                foreach (var item in success.Keys)
                {
                    viewModel.Coupons.Remove(item);
                }
                msg = string.Join("\n", errors.Select(o => o.Key.CaptionInfo + "：" + o.Value));
            }
            if (!string.IsNullOrEmpty(msg))
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert(msg);
            }
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
