using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Paying on credit (赊账, CreditPayment): the cashier finds the credit account (debt subject) by a
    /// keyword, its limits are read (QueryDebtInfo), and the account with its password or phone code
    /// is handed to the payment. Held in no part: written from its callers (PaymentMethodsViewModel,
    /// SelectCreditPaymentConsumerPage, CreditPaymentSinglePaymentPage) over the charge-order
    /// services the ticket charge module uses for the same accounts.
    /// </summary>
    public class CreditPaymentViewModel : PaymentViewModel
    {
        private readonly ObservableCollection<CreditPaymentConsumerViewModel> _consumers = new ObservableCollection<CreditPaymentConsumerViewModel>();
        private CreditPaymentConsumerViewModel _selectedCreditPaymentConsumer;
        private string _keyword;

        public CreditPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
        }

        private CreditPayment CreditPayment => Payment as CreditPayment;

        private static IChargeOrderServices ChargeOrderServices => ObjectsContainer.GetObject<IChargeOrderServices>(false);

        public string Keyword
        {
            get { return _keyword; }
            set { _keyword = value; RaiseNotifyPropertyChanged(nameof(Keyword)); }
        }

        /// <summary>The credit accounts found by the last search.</summary>
        public ObservableCollection<CreditPaymentConsumerViewModel> CreditPaymentConsumers => _consumers;

        public CreditPaymentConsumerViewModel SelectedCreditPaymentConsumer
        {
            get { return _selectedCreditPaymentConsumer; }
            private set { _selectedCreditPaymentConsumer = value; RaiseNotifyPropertyChanged(nameof(SelectedCreditPaymentConsumer)); }
        }

        /// <summary>Looks the credit accounts up by name, phone or number.</summary>
        public bool SearchCreditPaymentConsumers(out string msg)
        {
            msg = string.Empty;
            _consumers.Clear();
            var services = ChargeOrderServices;
            if (services == null)
            {
                msg = "挂账服务不可用".Localize();
                return false;
            }
            GetDebtSubjectForClient response;
            if (!services.GetDebtSubjectForClient(new GetDebtSubjectForClientRequestModel { keyword = Keyword, curPage = 1 }, out response, out msg))
            {
                return false;
            }
            foreach (var subject in response?.result ?? Enumerable.Empty<PersonDebtSubjectInfo>())
            {
                _consumers.Add(new CreditPaymentConsumerViewModel(subject));
            }
            return true;
        }

        /// <summary>Chooses an account: its limits are read from the server first.</summary>
        public bool SelectCreditPaymentConsumer(CreditPaymentConsumerViewModel consumer, out string msg)
        {
            msg = string.Empty;
            if (consumer == null)
            {
                msg = "请选择挂账人！".Localize();
                return false;
            }
            var services = ChargeOrderServices;
            QueryDebtInfo debtInfo = null;
            if (services == null || !services.QueryDebtInfo(new QueryDebtInfoRequestModel { uid = consumer.PersonDebtSubjectInfo.uid, type = consumer.IsChildren ? "children" : "parent" }, out debtInfo, out msg) || debtInfo == null)
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "获取挂账信息失败！".Localize();
                }
                return false;
            }
            consumer.SetDebtInfo(debtInfo);
            SelectedCreditPaymentConsumer = consumer;
            return true;
        }

        /// <summary>Sends the account's phone the verification code for this amount.</summary>
        public bool SendPhoneVerification()
        {
            string msg;
            var consumer = SelectedCreditPaymentConsumer;
            var services = ChargeOrderServices;
            if (consumer == null || services == null)
            {
                return false;
            }
            var ok = services.SendPhoneVerification(new SendPhoneVerificationRequestModel
            {
                debtMoney = PaymentPageViewModel.PayableAmount,
                subSubjectUid = consumer.IsChildren ? consumer.PersonDebtSubjectInfo.uid.ToString() : null
            }, out msg);
            if (!ok && !string.IsNullOrEmpty(msg))
            {
                Controller?.ShowMessage(msg);
            }
            return ok;
        }

        /// <summary>The chosen account (with its password or phone code) goes on the payment before it pays.</summary>
        protected internal override bool DoPay()
        {
            var consumer = SelectedCreditPaymentConsumer;
            if (consumer == null || CreditPayment == null)
            {
                ProgressMessage = "请选择挂账人！".Localize();
                return false;
            }
            string msg;
            if (!CreditPayment.SetCreditConsumer(consumer.PersonDebtSubjectInfo.uid, consumer.Name, consumer.Password, consumer.Code,
                consumer.CreditAmount, consumer.UsedAmount, consumer.IsChildren ? consumer.PersonDebtSubjectInfo.uid : (long?)null, out msg))
            {
                ProgressMessage = msg;
                return false;
            }
            return base.DoPay();
        }
    }
}
