/*
 * Configures the payment screen for one order type: a caption plus eight flags that decide which
 * edit sections appear. Every flag is backed by a private field that starts false, so this screen
 * shows none of those sections until a caller turns one on. Each setter stores the new value and
 * then raises a change notification for its own property, so bound views refresh.
 */
using PosTouch.ViewModels.Payments.PaymentViewSetting;
using PeltaLin;
namespace PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment.Baking
{
    public class SocketOrderPaymentViewSetting : PaymentViewCommonSetting
    {
        /// <summary>
        /// The caption is looked up through the PeltaLin localizer on every read rather than
        /// stored.
        /// </summary>
        public override string PayemntCaption
        {
            get { return PeltaLin.LocalizeExtensions.Localize("Key_网单收银", "Full", "网单收银"); }
        }

        /// <summary>
        /// Starts false, so tag editing stays hidden until something sets the property.
        /// </summary>
        private bool isShowTagEdit = false;

        public override bool IsShowTagEdit
        {
            get { return isShowTagEdit; }
            // The field is written before notifying, so listeners that read the property during
            // the notification see the new value. There is no equality check, so assigning the
            // same value again still raises a notification.
            set
            {
                isShowTagEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowTagEdit);
            }
        }

        /// <summary>
        /// The remaining flags follow the same pattern: the field starts false, the setter stores,
        /// then notifies.
        /// </summary>
        private bool isShowRemarkEdit = false;
        public override bool IsShowRemarkEdit
        {
            get { return isShowRemarkEdit; }
            set
            {
                isShowRemarkEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowRemarkEdit);
            }
        }

        private bool isShowDiscountEdit = false;
        public override bool IsShowDiscountEdit
        {
            get { return isShowDiscountEdit; }
            set
            {
                isShowDiscountEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowDiscountEdit);
            }
        }

        private bool isShowCouponEdit = false;
        public override bool IsShowCouponEdit
        {
            get { return isShowCouponEdit; }
            set
            {
                isShowCouponEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowCouponEdit);
            }
        }

        private bool isShowCustomerPointEdit = false;
        public override bool IsShowCustomerPointEdit
        {
            get { return isShowCustomerPointEdit; }
            set
            {
                isShowCustomerPointEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowCustomerPointEdit);
            }
        }

        private bool isShowPromotionEdit = false;
        public override bool IsShowPromotionEdit
        {
            get { return isShowPromotionEdit; }
            set
            {
                isShowPromotionEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowPromotionEdit);
            }
        }

        private bool isShowGuiderEdit = false;
        public override bool IsShowGuiderEdit
        {
            get { return isShowGuiderEdit; }
            set
            {
                isShowGuiderEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowGuiderEdit);
            }
        }

        /// <summary>
        /// Customer editing, like the other sections, starts hidden for this screen.
        /// </summary>
        private bool isShowCustomerEdit = false;
        public override bool IsShowCustomerEdit
        {
            get { return isShowCustomerEdit; }
            set
            {
                isShowCustomerEdit = value;
                this.NotifyPropertyChanged(o => o.IsShowCustomerEdit);
            }
        }

    }
}
