/*
 * Prepares the payment page for partial payment. After the base initialization it calls
 * ChangePaymentMode(false) on the selector, turns off automatic amount calculation, and restricts
 * mode switching to MultiOnly.
 */
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 部分付款功能入口
    /// </summary>
    class PartialPayModeEntranceControl:IndustryVersionEntranceControl
    {
        protected override void InitPaymentModuleCore(PaymentPageViewModel paymentPageViewModel)
        {
            base.InitPaymentModuleCore(paymentPageViewModel);

            //单笔部分付款
            if (paymentPageViewModel.SelectPaymentMethodViewModel != null)
            {
                // Both selector steps sit behind a null check, because the page may have no
                // selector view model.
                paymentPageViewModel.SelectPaymentMethodViewModel.ChangePaymentMode(false);
            }
            // This is set outside the null checks, so automatic calculation is off even when there
            // is no selector.
            paymentPageViewModel.DisableAutoCalculate = true;
            //combo部分付款
            if (paymentPageViewModel.SelectPaymentMethodViewModel != null)
            {
                // The policy is applied after ChangePaymentMode, so it is the last setting made on
                // the selector.
                paymentPageViewModel.SelectPaymentMethodViewModel.PaymentModeSwitchPolicy = PaymentModeSwitchPolicy.MultiOnly;
            }
        }
    }
}
