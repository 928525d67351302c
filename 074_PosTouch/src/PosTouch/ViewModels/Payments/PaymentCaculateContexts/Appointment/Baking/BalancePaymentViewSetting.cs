/*
 * Supplies the view settings for collecting the balance of an appointment payment. The payment and
 * amount-due captions come from localized keys. Each editor-visibility flag is held in a private
 * field that starts false and notifies bound views when it is set. Callers show an editor by
 * setting its flag to true; nothing here sets a flag itself.
 */
using PeltaLin;
using PeltaLin.Domain;
using PosTouch.ViewModels.Payments.PaymentViewSetting;

namespace PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment.Baking
{
    public class BalancePaymentViewSetting : PaymentViewCommonSetting
    {
        /// <summary>
        /// The caption is looked up from its key on every read instead of being stored, so it
        /// reflects whatever Localize returns at that moment.
        /// </summary>
        public override string PayemntCaption => "Key_收尾款".Localize("Full", "收尾款");

        public override string NeedPayAmountCaption => "Key_应收尾款".Localize("Full", "应收尾款");

        private bool isShowTagEdit = false;
        public override bool IsShowTagEdit
        {
            // The value is stored before notifying, so a handler that reads IsShowTagEdit sees the
            // new value. The notification is raised even when the value does not change.
            get => isShowTagEdit; set
            {
                isShowTagEdit = value;
                NotifyPropertyChanged(o => o.IsShowTagEdit);
            }
        }

        private bool isShowRemarkEdit = false;
        public override bool IsShowRemarkEdit
        {
            get => isShowRemarkEdit; set
            {
                isShowRemarkEdit = value;
                NotifyPropertyChanged(o => o.IsShowRemarkEdit);
            }
        }

        private bool isShowDiscountEdit = false;
        public override bool IsShowDiscountEdit
        {
            get => isShowDiscountEdit; set
            {
                isShowDiscountEdit = value;
                NotifyPropertyChanged(o => o.IsShowDiscountEdit);
            }
        }

        /// <summary>
        /// Like the other flags here, the coupon editor stays hidden until something sets this to
        /// true.
        /// </summary>
        private bool isShowCouponEdit = false;
        public override bool IsShowCouponEdit
        {
            get => isShowCouponEdit; set
            {
                isShowCouponEdit = value;
                NotifyPropertyChanged(o => o.IsShowCouponEdit);
            }
        }

        private bool isShowCustomerPointEdit = false;
        public override bool IsShowCustomerPointEdit
        {
            get => isShowCustomerPointEdit; set
            {
                isShowCustomerPointEdit = value;
                NotifyPropertyChanged(o => o.IsShowCustomerPointEdit);
            }
        }

        private bool isShowPromotionEdit = false;
        public override bool IsShowPromotionEdit
        {
            get => isShowPromotionEdit; set
            {
                isShowPromotionEdit = value;
                NotifyPropertyChanged(o => o.IsShowPromotionEdit);
            }
        }

        /// <summary>
        /// The guider flag follows the same store-then-notify order as the other flags.
        /// </summary>
        private bool isShowGuiderEdit = false;
        public override bool IsShowGuiderEdit
        {
            get => isShowGuiderEdit; set
            {
                isShowGuiderEdit = value;
                NotifyPropertyChanged(o => o.IsShowGuiderEdit);
            }
        }
    }
}
