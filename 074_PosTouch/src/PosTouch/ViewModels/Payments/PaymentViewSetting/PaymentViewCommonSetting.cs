/*
 * Supplies default captions and on/off flags for a payment screen through IPaymentViewSetting. The
 * captions are looked up by localization key on every read. Each flag starts true and raises a
 * change notification when set. All members are virtual, so a subclass can change the captions or
 * flags for its own payment type.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;

namespace PosTouch.ViewModels.Payments.PaymentViewSetting
{
    public class PaymentViewCommonSetting : BaseWPFViewModel<PaymentViewCommonSetting>,IPaymentViewSetting
    {

        /// <summary>
        /// Read again on each get through Localize with a key, "Full" and a default text; there is
        /// no setter or notification, so a language change shows only when the binding reads the
        /// value again.
        /// </summary>
        public virtual string PayemntCaption
        {
            get
            {
                return PeltaLin.LocalizeExtensions.Localize("Key_Common_Cashier","Full","收款");
            }
        }
        /// <summary>
        /// Heading for the amount still due, built the same way as the payment caption.
        /// </summary>
        public virtual string NeedPayAmountCaption
        {
            get
            {
                return PeltaLin.LocalizeExtensions.Localize("Key_UnpaidAmount", "Full", "应收金额");
            }
        }

        /// <summary>
        /// Starts true, so the amount due can be edited unless a caller or subclass turns this off.
        /// </summary>
        private bool isNeedPayAmountCanEdit = true;

        public virtual bool IsNeedPayAmountCanEdit
        {
            get { return isNeedPayAmountCanEdit; }
            set
            {
                isNeedPayAmountCanEdit = value;
                this.NotifyPropertyChanged(o => o.IsNeedPayAmountCanEdit);
            }
        }

        /// <summary>
        /// The show flags from here on all start true, so every optional editor is visible until it
        /// is set otherwise.
        /// </summary>
        private bool isShowCustomerEdit = true;

        public virtual bool IsShowCustomerEdit
        {
            get { return isShowCustomerEdit; }
            set
            {
                // The notification is raised even when the new value equals the old one.
                isShowCustomerEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowCustomerEdit);
            }
        }


        private bool isShowGuiderEdit = true;

        public virtual bool IsShowGuiderEdit
        {
            get { return isShowGuiderEdit; }
            set
            {
                isShowGuiderEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowGuiderEdit);
            }
        }

        private bool isShowTagEdit = true;

        public virtual bool IsShowTagEdit
        {
            get { return isShowTagEdit; }
            set
            {
                isShowTagEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowTagEdit);
            }
        }

        private bool isShowRemarkEdit = true;

        public virtual bool IsShowRemarkEdit
        {
            get { return isShowRemarkEdit; }
            set
            {
                isShowRemarkEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowRemarkEdit);
            }
        }

        private bool isShowDiscountEdit = true;

        /// <summary>
        /// A subclass that replaces this setter has to raise the notification itself, because the
        /// base setter is the only place it happens.
        /// </summary>
        public virtual bool IsShowDiscountEdit
        {
            get { return isShowDiscountEdit; }
            set
            {
                isShowDiscountEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowDiscountEdit);
            }
        }
        private bool isShowCouponEdit = true;

        public virtual bool IsShowCouponEdit
        {
            get { return isShowCouponEdit; }
            set
            {
                isShowCouponEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowCouponEdit);
            }
        }

        private bool isShowCustomerPointEdit = true;

        /// <summary>
        /// Independent of IsShowCustomerEdit: hiding the customer editor does not hide this one.
        /// </summary>
        public virtual bool IsShowCustomerPointEdit
        {
            get { return isShowCustomerPointEdit; }
            set
            {
                isShowCustomerPointEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowCustomerPointEdit);
            }
        }


        private bool isShowPromotionEdit = true;

        /// <summary>
        /// The last flag, with the same default of true and the same notify-on-set pattern.
        /// </summary>
        public virtual bool IsShowPromotionEdit
        {
            get { return isShowPromotionEdit; }
            set
            {
                isShowPromotionEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowPromotionEdit);
            }
        }


    }
}
