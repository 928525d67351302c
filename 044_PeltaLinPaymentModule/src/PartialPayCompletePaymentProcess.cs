/*
 * Runs the store order payment process unchanged, except that partial-pay mode is switched off;
 * PartialPayPaymentProcess is the same base with that mode switched on.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.UIKit;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule
{
    internal class PartialPayCompletePaymentProcess : StoreOrderPaymentProcess
    {
        public PartialPayCompletePaymentProcess(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel, context)
        {
            UsePartialPayMode = false;
        }
    }
}
