/*
 * Payment process with partial-pay mode on. Its CanExecute runs checks in order: points, coupons
 * or privilege cards in the context reject at once with a localized message, then the base checks
 * run, then the selected payments go to CheckPaymentType.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.UIKit;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule
{
    internal class PartialPayPaymentProcess : StoreOrderPaymentProcess
    {
        public PartialPayPaymentProcess(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel, context)
        {
            UsePartialPayMode = true;
        }



        public override bool CanExecute(out string msg)
        {
            msg = string.Empty;

            // A null or zero UsePoint passes, and so do null or empty coupon and privilege card
            // lists.
            if ((Context.UsePoint.HasValue && Context.UsePoint > 0 || (Context.UsedCoupons != null && Context.UsedCoupons.Any()) || (Context.UsedPrivilegeCards != null && Context.UsedPrivilegeCards.Any())))
            {
                msg = "仅收款，不完成订单模式下，无法使用积分，优惠券和权益卡！".Localize();
                return false;
            }

            if (!base.CanExecute(out msg))
            {
                return false;
            }

            // When SelectedPayments is null, a null list is passed on to CheckPaymentType.
            var paymentsViewModel = PaymentPageViewModel.SelectedPayments?.ToList();

            if (!CheckPaymentType(paymentsViewModel, out msg))
            {
                return false;
            }

            return true; 
        }
    }
}
