/*
 * Runs a payment method that combines several pay cards. Cards are found by typed number or by
 * card reader through ICardPayable.SetScanCode, which runs under WaitingWorkerThread. Each found
 * card is wrapped in an item view model, and only the first one is selected automatically.
 * ConfirmPayAmount adds up the selected cards' amounts and checks the total against the payable
 * amount. It then passes the cards to the payment, recalculates the context, refreshes the page,
 * closes the card dialog and raises UsedPayCardsChanged. DoPay runs the payment and copies its
 * status back. The card list is emptied whenever the request amount is reset or the payment is
 * unselected.
 */
namespace PeltaLin.PaymentModule.ViewModel.PaymentViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PosTouch;

    public class ThirdPayMultipleCardPaymentViewModel : PaymentViewModel
    {
        /// <summary>
        /// Only this view model adds or removes items. Views see them through the read-only
        /// PayCards wrapper, so a card can only enter the list through SearchPayCards.
        /// </summary>
        private ObservableCollection<ThirdPayMultipleCardPaymentItemViewModel> _payCards = new ObservableCollection<ThirdPayMultipleCardPaymentItemViewModel>();
        private string _keyword;


        public ThirdPayMultipleCardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            // The request amount is never typed by the user here. ConfirmPayAmount rebuilds it
            // from the card totals.
            CanUserSetRequestPayAmount = false;
            PayCards = new ReadOnlyObservableCollection<ThirdPayMultipleCardPaymentItemViewModel>(_payCards);
            RemoveSelectedPayCardCommand = new ActionCommand<string>(RemoveSelectedPayCard);
            SearchPayCardByCardReaderCommand = new ActionCommand(SearchPayCardByCardReaderHandler);
            SearchPayCardCommand = new ActionCommand<string>(SearchPayCardHandler);
            RestoreSelectedPayCardsInfoCommand = new ActionCommand(RestoreSelectedPayCardsInfoHandler);
        }

        public ReadOnlyObservableCollection<ThirdPayMultipleCardPaymentItemViewModel> PayCards
        {
            get;
            private set;
        }

        #region Do Pay 时打数据点的实现

        /// <summary>
        /// Tick count stored by StartDoPayDataReport and subtracted in EndDoPayDataReport, so the
        /// start call has to run first.
        /// </summary>
        private ulong ulBeginMills;

        /// <summary>
        /// DoPay 时调用以打数据报表
        /// </summary>
        protected internal override void StartDoPayDataReport()
        {
            this.ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
        }
        protected internal override void EndDoPayDataReport()
        {
            ulong ulEndMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            ulong ulTimePassed = ulEndMills - this.ulBeginMills;
            
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.ThirdPayMultipleCardPaymentViewModel_DoPay, (long)ulTimePassed);
        }

        /// <summary>
        /// A stored Cancel returns false and a stored Success returns true, with no new payment
        /// call in either case. Any other status is reset on the payment and read again before
        /// DoPay runs with ShowProgressStep as the progress reporter.
        /// </summary>
        protected internal override bool DoPay()
        {
            IPaymentCallable payment = Payment as IPaymentCallable;
            if (payment == null)
            {
                return false;
            }

            PayStatus = payment.PayStatus;
            if (PayStatus != PayStatus.Cancel && PayStatus != PayStatus.Success)
            {
                payment.ResetPayStatus();
                // 重结账
                PayStatus = PayStatus.RepayAgain;
                PayStatus = payment.PayStatus;
            }
            if (PayStatus == PayStatus.Cancel)
            {
                return false;
            }
            if (PayStatus == PayStatus.Success)
            {
                return true;
            }
            bool paySucceed = payment.DoPay(ShowProgressStep);
            PayStatus = payment.PayStatus; // 这里之所以从 payment 那里重新取是因为: 过程中可能会重新绑定新的 payment
            return paySucceed;
        }

        /// <summary>
        /// The result comes from PayStatus after the base call, not from the base method's return
        /// value.
        /// </summary>
        protected internal override bool DoManualCompletion(string transactionNo)
        {
            base.DoManualCompletion(transactionNo);
            return PayStatus == PayStatus.Success;
        }

        protected internal override bool DoCancelPay()
        {
            // The guest info on the shared context is cleared before the base cancel runs.
            Context.GuestInfo = null;
            base.DoCancelPay();
            return PayStatus == PayStatus.Cancel;
        }

        #endregion

        #region Basic

        public ICommand SearchPayCardByCardReaderCommand
        {
            get;
            private set;
        }

        public ICommand SearchPayCardCommand
        {
            get;
            private set;
        }

        public ICommand RestoreSelectedPayCardsInfoCommand // 刚进入支付卡支付界面时, 恢复所有需要展示的支付卡支付金额显示
        {
            get;
            private set;
        }

        public ICommand RemoveSelectedPayCardCommand // 移除不需要使用的支付卡
        {
            get;
            private set;
        }

        /// <summary>
        /// Worked out again on every read and raises no notice of its own.
        /// RefreshUsedPayCardsCountAndTotalAmount raises the notices for this and for UseCount.
        /// </summary>
        public decimal UseTotalAmount
        {
            get
            {
                return GetSelectedPayCardsUseAmount();
            }
        }

        public int UseCount
        {
            get
            {
                return PayCards.Where(o => o.IsSelected).Count();
            }
        }

        public virtual bool IsCardReaderLoopReading
        {
            get
            {
                var payCardPayment = Payment as ICardPayable;
                return payCardPayment.IsCardReaderLoopReading;
            }
        }

        public virtual bool EnableUseCardReader
        {
            get
            {
                var payCardPayment = Payment as ICardPayable;
                return payCardPayment.EnableUseCardReader;
            }
        }

        public Action CallCardReaderToSearchPayCardCallback
        {
            get;
            set;
        }

        public Action StopCardReaderReadingCallback
        {
            get;
            set;
        }

        public string Keyword
        {
            get
            {
                return _keyword;
            }
            private set
            {
                RaiseNotifyPropertyChanged(ref _keyword, value, "Keyword");
            }
        }

        #endregion

        #region Event

        public event EventHandler UsedPayCardsChanged;

        #endregion

        #region Private

        /// <summary>
        /// Puts the scanned number into Keyword so the view shows it, then returns whether a new
        /// card was added to the list.
        /// </summary>
        public virtual bool SearchPayCardByCardReader(string cardNumber)
        {
            Keyword = cardNumber;
            return SearchPayCards(cardNumber);
        }

        /// <summary>
        /// Empty typed input is ignored with no message, unlike SearchPayCards, which asks for a
        /// card number.
        /// </summary>
        protected virtual void SearchByKeyboardInput(string keyword)
        {
            if (string.IsNullOrEmpty(keyword))
            {
                return;
            }
            SearchPayCards(keyword);
        }

        private bool SearchPayCards(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                Controller.ShowMessage("请先输入卡号！", "提示");
                return false;
            }

            string msg = string.Empty;
            IPayCard payCard = null;

            // The lambda's return value decides whether the card is added. payCard and msg are
            // filled in through ref inside the lambda and read after Lock returns.
            if (WaitingWorkerThread.Lock("查询支付卡", "系统正在查询支付卡，请稍后...", () =>
                {
                    var cardPayable = Payment as ICardPayable;
                    if (cardPayable != null)
                    {
                        if (cardPayable.SetScanCode(code, ref payCard, ref msg))
                        {
                            // Duplicates are matched by card number, so scanning a card that is
                            // already listed is rejected with a message.
                            if (_payCards.Any(o => o.CardNo == payCard.CardNO))
                            {
                                msg = "该卡已在列表中！";
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            Controller.ShowMessage(msg, "提示");
                            return false;
                        }
                    }
                    else
                    {
                        msg = "请实现ICardPayable！";
                        return false;
                    }
                }))
            {
                var item = new ThirdPayMultipleCardPaymentItemViewModel(this, payCard);
                _payCards.Add(item);
                // Only the first card in the list is selected automatically. Later cards start
                // unselected with a UseAmount of zero until the user selects them.
                if (_payCards.Count == 1)
                {//默认选中第一个支付卡
                    item.IsSelected = true;
                }
                // Keyword is cleared on both success and failure, so the input box is ready for
                // the next card.
                Keyword = string.Empty;
                return true;
            }
            else
            {
                Controller.ShowMessage(msg, "提示");
                Keyword = string.Empty;
                return false;
            }
        }

        protected virtual void SearchPayCardByCardReaderHandler()
        {
            if (EnableUseCardReader)
            {
                // The view has to assign this callback whenever the card reader is enabled.
                CallCardReaderToSearchPayCardCallback.Invoke();
            }
        }

        private void SearchPayCardHandler(string keyword)
        {
            Keyword = keyword;
            SearchByKeyboardInput(Keyword);
        }

        /// <summary>
        /// Clearing the selection sets the card's UseAmount to zero. The base ConfirmPayAmount is
        /// then called so the payment follows the remaining cards.
        /// </summary>
        private void RemoveSelectedPayCard(string cardNo)
        {
            var findedPayCard = PayCards.FirstOrDefault(item => item.CardNo == cardNo);
            if (findedPayCard != null)
            {
                findedPayCard.IsSelected = false;
                ConfirmPayAmount();
            }
        }

        /// <summary>
        /// Resets for a fresh start: no cards and a request amount of zero. The notices let the
        /// count and total displays show zero.
        /// </summary>
        protected override bool InitRequestPayAmount(out string msg)
        {
            msg = string.Empty;
            _payCards.Clear();
            RequestPayAmount = 0M;
            RefreshUsedPayCardsCountAndTotalAmount();
            return true;
        }

        protected override bool OnUnselectPayment()
        {
            _payCards.Clear();
            return base.OnUnselectPayment();
        }

        /// <summary>
        /// Works only when this payment is already selected. It refreshes the displayed totals
        /// before the card dialog opens again.
        /// </summary>
        public override bool ReviewPayment(object state)
        {
            if (!IsSelected)
            {
                return false;
            }

            RestoreSelectedPayCardsInfo();
            Controller.OpenPayCardDialog(this);
            return true;
        }

        /// <summary>
        /// Selected cards whose UseAmount is zero or less are left out of both the total and the
        /// list given to the payment. For example, selected cards at 30 and 0 plus an unselected
        /// card at 20 give a total of 30 with one card passed on.
        /// </summary>
        public override bool ConfirmPayAmount(out string msg)
        {
            var usedPayCards = new List<IPayCard>();

            decimal totalUseAmount = 0M;
            foreach (var item in _payCards)
            {
                if (item.IsSelected)
                {
                    var payCard = item.PayCard;
                    if (payCard.UseAmount <= 0)
                    {
                        continue;
                    }
                    totalUseAmount += payCard.UseAmount;
                    usedPayCards.Add(payCard);
                }
            }

            RequestPayAmount = totalUseAmount;

            // A zero total unselects the whole payment and still counts as a successful
            // confirmation.
            if (RequestPayAmount == 0M)
            {
                UnselectPayment();
                msg = string.Empty;
                return true;
            }
            else if (RequestPayAmount < 0M)
            {
                msg = "Key_请输入正确收款金额".Localize("Full", false, "请输入正确收款金额！");
                return false;
            }

            // The sum of the card amounts may not exceed what this payment may still take.
            if (RequestPayAmount > PayableAmount)
            {
                msg = "Key_支付金额大于应支付金额".Localize("Full", false, "支付金额大于应支付金额，请检查！");
                return false;
            }

            // The context's request amount is set before SetUsedPayCards and Caculate run, and
            // FullCheck is turned off just before Caculate. Each later step stops confirmation on
            // failure and leaves msg for the caller.
            Context.RequestPayAmount = RequestPayAmount.GetValueOrDefault();

            var cardPayment = Payment as ICardPayable;
            msg = string.Empty;
            if (!cardPayment.SetUsedPayCards(usedPayCards, ref msg))
            {
                return false;
            }

            Context.FullCheck = false;
            if (!Payment.Caculate(Context, out msg))
            {
                return false;
            }
            if (!Context.OnSelectedPaymentsChanged(Payment, ref msg))
            {
                return false;
            }

            UpdatePaymentContext();

            // The page is refreshed before the dialog closes and before listeners hear about the
            // changed card set.
            PaymentPageViewModel.RefreshOrderDiscountAndPayments(this);

            Controller.ClosePayCardDialog(this);

            if (UsedPayCardsChanged != null)
            {
                UsedPayCardsChanged(this, EventArgs.Empty);
            }

            //如果还有欠额，激活分次收款按钮
            if (PaymentPageViewModel.NeedPayAmount > 0M)
            {
                PaymentPageViewModel.SelectPaymentMethodViewModel.EnableMultiPaymentModeWithHint();
            }

            return true;
        }

        public void RefreshUsedPayCardsCountAndTotalAmount()
        {
            RaiseNotifyPropertyChanged("UseCount");
            RaiseNotifyPropertyChanged("UseTotalAmount");
        }

        /// <summary>
        /// Uses the same filter as ConfirmPayAmount, selected with an amount above zero, but reads
        /// each item's UseAmount instead of the card's.
        /// </summary>
        private decimal GetSelectedPayCardsUseAmount()
        {
            decimal totalUseAmount = 0M;
            foreach (var item in PayCards)
            {
                if (!item.IsSelected)
                {
                    continue;
                }
                if (item.UseAmount <= 0M)
                {
                    continue;
                }
                totalUseAmount += item.UseAmount;
            }
            return totalUseAmount;
        }

        private void RestoreSelectedPayCardsInfoHandler()
        {
            RestoreSelectedPayCardsInfo();
            // 如果经过RestoreSelectedPayCardsInfo后, 所有的支付卡都没选用, 则卸载掉这个支付方式
            if (PayCards.All(item => !item.IsSelected))
            {
                UnselectPayment();
            }
        }

        private void RestoreSelectedPayCardsInfo()
        {
            // Restoring only raises change notices for the count and total. Amounts and selections
            // are left as they are.
            RefreshUsedPayCardsCountAndTotalAmount();
        }

        #endregion
    }
}
