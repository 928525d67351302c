/*
 * Creates payment view controllers and initializes each one before returning it, either with a
 * window service or with an owner handle. The two Create overloads resolve PaymentViewController
 * from InstanceFactory, while the quick payment controller is constructed directly with new.
 */
using System;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    internal class PaymentViewControllerFactory
    {
        public static PaymentViewController Create(IWindowService windowService)
        {
            if (windowService == null)
            {
                throw new ArgumentNullException();
            }

            var paymentViewController = InstanceFactory.Current.GetInstance<PaymentViewController>();
            paymentViewController.Init(windowService);
            return paymentViewController;
        }

        /// <summary>
        /// The owner argument is not checked, so IntPtr.Zero is passed to Init unchanged.
        /// </summary>
        public static PaymentViewController Create(IntPtr owner)
        {
            var paymentViewController = InstanceFactory.Current.GetInstance<PaymentViewController>();
            paymentViewController.Init(owner);
            return paymentViewController;
        }

        public static QuickPaymentViewController CreateQuickPaymentViewController(IntPtr owner)
        {
            var quickPaymentViewController = new QuickPaymentViewController();
            quickPaymentViewController.Init(owner);
            return quickPaymentViewController;
        }
    }
}
