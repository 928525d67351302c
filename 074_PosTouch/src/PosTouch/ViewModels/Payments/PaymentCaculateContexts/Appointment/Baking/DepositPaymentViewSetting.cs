/*
 * Supplies the deposit-stage view settings for appointment payments. It has its own captions and
 * overrides four editor flags: tag, remark, guider and customer points. Each flag starts false and
 * raises a change notification whenever it is set.
 */
using PeltaLin;
using PeltaLin.Domain;
using PosTouch.ViewModels.Payments.PaymentViewSetting;

namespace PosTouch.ViewModels.Payments.PaymentCaculateContexts.Appointment.Baking
{
    public class DepositPaymentViewSetting : PaymentViewCommonSetting
    {
        public override string PayemntCaption => "Key_收定金".Localize("Full", "收定金");

        /// <summary>
        /// The amount caption names the total due, whereas the balance setting names the remaining
        /// balance.
        /// </summary>
        public override string NeedPayAmountCaption => "Key_应收总额".Localize("Full", "应收总额");

        private bool isShowTagEdit = false;
        public override bool IsShowTagEdit
        {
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

        private bool isShowGuiderEdit = false;
        public override bool IsShowGuiderEdit
        {
            get => isShowGuiderEdit; set
            {
                isShowGuiderEdit = value;
                NotifyPropertyChanged(o => o.IsShowGuiderEdit);
            }
        }

        /// <summary>
        /// Setting this notifies bound views even if the value stays the same, so a view can
        /// re-read it at any time without missing an update.
        /// </summary>
        private bool isShowCustomerPointEdit = false;
        public override bool IsShowCustomerPointEdit
        {
            get => isShowCustomerPointEdit; set
            {
                isShowCustomerPointEdit = value;
                NotifyPropertyChanged(o => o.IsShowCustomerPointEdit);
            }
        }

    }
}
