/*
 * Runs the base payment-module initialization and then limits the payment-method selector to the
 * MultiOnly mode-switch policy.
 */
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 外卖支付功能入口
    /// </summary>
    class ChangeOrderPaymentEntranceControl: IndustryVersionEntranceControl
    {
        #region Protected Methods
        /// <summary>
        /// InitPaymentModuleCore
        /// </summary>
        /// <param name="paymentPageViewModel"></param>
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            base.InitPaymentModuleCore(paymentPageViewModel);
            // This is assigned after the base call, so it replaces any policy the base
            // initialization set on the selector.
            paymentPageViewModel.SelectPaymentMethodViewModel.PaymentModeSwitchPolicy = PaymentModeSwitchPolicy.MultiOnly;
        }
        #endregion Protected Methods
    }
}
