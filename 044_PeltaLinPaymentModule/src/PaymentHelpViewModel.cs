/*
 * Builds a help text for the payment page once, at construction, from the hot-key view model's
 * description followed by a localized note about member card passwords.
 */
using System.Text;
using PeltaLin.Core;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    public class PaymentHelpViewModel : ComponentViewModel
    {
        private string _description;

        internal PaymentHelpViewModel(PaymentPageViewModel paymentPageViewModel) : base(paymentPageViewModel)
        {
            // Throws when either the page or its hot-key view model is null, because
            // CreateDescription reads it.
            if (paymentPageViewModel?.PaymentHotKeyViewModel == null)
            {
                throw new System.ArgumentNullException();
            }

            // Not rebuilt later, so hot-key changes after construction are not reflected.
            Description = CreateDescription();
        }

        public string Description
        {
            get
            {
                return _description;
            }
            private set
            {
                _description = value;
                RaiseNotifyPropertyChanged("Description");
            }
        }

        private string CreateDescription()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(PaymentPageViewModel.PaymentHotKeyViewModel.HotKeyInfosDescription);
            // Two blank lines separate the hot-key listing from the note.
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("PS:如需严格管理会员信息，要求输入密码进行储值卡支付，可在云后台【系统设置】界面开启【会员支付使用密码】选项".Localize());

            return sb.ToString();
        }
    }
}
