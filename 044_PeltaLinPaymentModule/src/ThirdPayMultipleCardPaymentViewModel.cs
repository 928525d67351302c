/*
 * Lets a cashier pay with several cards at once. Cards are found by keyboard or card reader
 * through ICardPayable.QueryCard, and the found cards are collected in _payCards for the dialog,
 * where each one is selected and given a use amount. ConfirmPayAmount sums the selected positive
 * amounts and hands those cards to the payment with SetUsePayCards. It then sets RequestPayAmount
 * to the sum, checks it against PayableAmount, confirms through the base, and rebuilds
 * _usePayCards from what the payment now holds for display elsewhere. Reopening the dialog through
 * ReviewPayment restores selections and amounts from the payment's own card list. DoPay reuses a
 * stored Error or Paid outcome, and answers password prompts through ShowProgressStep.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PosTouch;
using PeltaLin.UIKit;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    ///     刷卡支付
    /// </summary>
    public class ThirdPayMultipleCardPaymentViewModel : PaymentViewModel
    {
        /// <summary>
        /// Start tick for KPI 20, set in StartDoPayDataReport and read in EndDoPayDataReport.
        /// </summary>
        private ulong ulBeginMills;
        #region 构造函数
        public ThirdPayMultipleCardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            // The read-only wrappers expose the private collections, so only this class changes
            // their contents.
            UsePayCards = new ReadOnlyObservableCollection<ThirdPayMultipleCardPaymentItemViewModel>(_usePayCards);
            // The request amount is not typed in here; it is computed from the card selections in
            // ConfirmPayAmount and zeroed in InitRequestPayAmount.
            CanUserSetRequestPayAmount = false;

            PayCards = new ReadOnlyObservableCollection<ThirdPayMultipleCardPaymentItemViewModel>(_payCards);
            RemoveSelectedPayCardCommand = new ActionCommand<string>(RemoveSelectedPayCard);
            SearchPayCardByCardReaderCommand = new ActionCommand(SearchPayCardByCardReaderHandler);
            SearchPayCardCommand = new ActionCommand<string>(SearchPayCardHandler);
            RestoreSelectedPayCardsInfoCommand = new ActionCommand(RestoreSelectedPayCardsInfoHandler);
        }
        #endregion

        #region 属性
        private ObservableCollection<ThirdPayMultipleCardPaymentItemViewModel> _payCards = new ObservableCollection<ThirdPayMultipleCardPaymentItemViewModel>();
        public ReadOnlyObservableCollection<ThirdPayMultipleCardPaymentItemViewModel> PayCards { get; private set; }
        private ObservableCollection<ThirdPayMultipleCardPaymentItemViewModel> _usePayCards = new ObservableCollection<ThirdPayMultipleCardPaymentItemViewModel>();
        public ReadOnlyObservableCollection<ThirdPayMultipleCardPaymentItemViewModel> UsePayCards { get; private set; }
        public ICommand SearchPayCardByCardReaderCommand { get; private set; }
        public ICommand SearchPayCardCommand { get; private set; }
        public ICommand RestoreSelectedPayCardsInfoCommand { get; private set; }
        public ICommand RemoveSelectedPayCardCommand { get; private set; }
        /// <summary>
        /// Recomputed on every get, which is why RefreshUsedPayCardsCountAndTotalAmount raises its
        /// change notification explicitly.
        /// </summary>
        public decimal UseTotalAmount
        {
            get { return GetSelectedPayCardsUseAmount(); }
        }
        /// <summary>
        /// Counts selected cards even when their amount is zero. For example, two selected cards at
        /// 30 and 0 give UseCount 2 but UseTotalAmount 30.
        /// </summary>
        public int UseCount
        {
            get { return PayCards.Where(o => o.IsSelected).Count(); }
        }
        /// <summary>
        /// These properties read through to the payment and assume it implements ICardPayable.
        /// </summary>
        public virtual bool IsCardReaderLoopReading
        {
            get { return (Payment as ICardPayable).IsCardReaderLoopReading; }
        }
        public virtual bool EnableUseCardReader
        {
            get { return (Payment as ICardPayable).EnableUseCardReader; }
        }
        public event EventHandler UsedPayCardsChanged;
        /// <summary>
        /// Set by the view. SearchPayCardByCardReaderHandler calls it only when EnableUseCardReader
        /// is true, so it must be assigned before that command runs.
        /// </summary>
        public Action CallCardReaderToSearchPayCardCallback { get; set; }
        public Action StopCardReaderReadingCallback { get; set; }
        private string _keyword;
        public string Keyword
        {
            get
            {
                return _keyword;
            }
            private set
            {
                RaiseNotifyPropertyChanged(ref _keyword, value);
            }
        }
        #endregion

        #region protexted / public 方法
        public virtual bool SearchPayCardByCardReader(string cardNumber)
        {
            // The keyword is set so the view shows the scanned number; SearchPayCards clears it
            // again afterwards.
            Keyword = cardNumber;

            return SearchPayCards(cardNumber);
        }

        protected virtual void SearchByKeyboardInput(string keyword)
        {
            // Empty keyboard input is ignored silently here, while an empty number from the card
            // reader reaches SearchPayCards and shows a message.
            if (string.IsNullOrEmpty(keyword))
                return;

            SearchPayCards(keyword);
        }

        private bool SearchPayCards(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                Controller.ShowMessage(LocalizeExtensions.Localize("请先输入卡号！", "PeltaLin.PaymentModule"));
                return false;
            }

            code = code.Trim();
            string msg = string.Empty;
            // The query runs under WaitingWorkerThread.Lock, and the lambda's return value becomes
            // ret. msg is captured so that a failure from QueryCard, or a payment that is not
            // ICardPayable, can be shown after the lock ends.
            bool ret = WaitingWorkerThread.Lock(LocalizeExtensions.Localize("查询支付卡", "PeltaLin.PaymentModule"), LocalizeExtensions.Localize("系统正在查询支付卡，请稍后...", "PeltaLin.PaymentModule"), () =>
            {
                IEnumerable<IPayCard> foundCards;
                var payment = Payment as ICardPayable;
                if (payment == null)
                {
                    msg = LocalizeExtensions.Localize("请实现ICardPayable！", "PeltaLin.PaymentModule");
                    return false;
                }
                if (!payment.QueryCard(code, out foundCards, out msg))
                    return false;

                // The collection is changed through PeltalinApplication.Invoke at DataBind
                // priority. A null result counts as empty. A card whose number is already listed
                // is reselected rather than added twice.
                PeltalinApplication.Invoke(new Action(() =>
                {
                    foreach (var foundCard in (foundCards?.ToList() ?? new List<IPayCard>()))
                    {
                        var existingCard = PayCards.FirstOrDefault(o => o.CardNo == foundCard.CardNO);
                        if (existingCard != null)
                            existingCard.ToSelectedStateWithoutMsg();
                        else
                        {
                            var item = new ThirdPayMultipleCardPaymentItemViewModel(this, foundCard);
                            _payCards.Add(item);
                            item.ToSelectedStateWithoutMsg();
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.DataBind);

                return true;
            });

            // Cleared whether or not the search succeeded.
            Keyword = string.Empty;

            if (!ret)
                Controller.ShowMessage(msg);

            return ret;
        }

        protected virtual void SearchPayCardByCardReaderHandler()
        {
            if (EnableUseCardReader)
                CallCardReaderToSearchPayCardCallback();
        }

        private void SearchPayCardHandler(string keyword)
        {
            Keyword = keyword;
            SearchByKeyboardInput(Keyword);
        }

        private void RemoveSelectedPayCard(string cardNo)
        {
            // Only the first card with that number is deselected. Amount confirmation then runs
            // again so the payment's card list and total follow the change.
            var removedPayCard = PayCards.FirstOrDefault(item => item.CardNo == cardNo);
            if (removedPayCard != null)
            {
                removedPayCard.IsSelected = false;
                ConfirmPayAmount();
            }
        }
        #endregion

        #region 私有方法
        protected override bool InitRequestPayAmount(out string msg)
        {
            // Initialising empties the card list and starts the request amount at 0, so the amount
            // only comes from later card confirmations.
            msg = string.Empty;
            _payCards.Clear();
            RequestPayAmount = 0m;

            RefreshUsedPayCardsCountAndTotalAmount();
            return true;
        }

        protected override bool OnUnselectPayment()
        {
            string txt = "";
            // Both lists are emptied and the payment is given null, meaning no cards are in use,
            // before the dialog closes and the base unselects.
            _payCards.Clear();
            _usePayCards.Clear();

            (Payment as ICardPayable).SetUsePayCards(null, out txt);

            Controller.ClosePayCardDialog(this);
            return base.OnUnselectPayment();
        }

        public override bool ReviewPayment(object state)
        {
            if (!IsSelected)
                return false;

            // The dialog is rebuilt from the payment's current cards before it opens, so
            // unconfirmed edits from an earlier visit are dropped.
            RestoreSelectedPayCardsInfo();

            Controller.OpenPayCardDialog(this);
            return true;
        }

        public override bool ConfirmPayAmount(out string msg)
        {
            var usedPayCards = new List<IPayCard>();
            decimal useTotalAmount = 0m;
            foreach (var item in PayCards)
            {
                if (item.IsSelected)
                {
                    var payCard = item.PayCard;

                    // The item's amount is written to the card before the check. Selected cards
                    // with a zero or negative amount are then skipped and never reach the payment.
                    payCard.SetUseAmount(item.UseAmount);

                    if (payCard.UseAmount <= 0)
                        continue;

                    useTotalAmount += payCard.UseAmount;
                    usedPayCards.Add(payCard);
                }
            }

            //没有使用任何卡，则退出
            if (useTotalAmount == 0m)
            {
                // When no card carries a positive amount, the whole payment is unselected and this
                // counts as success with an empty message. For example, two selected cards both at
                // 0 unselect the payment.
                UnselectPayment();
                msg = string.Empty;
                return true;
            }

            //直接设控件的卡支付属性
            var payment = (Payment as ICardPayable);
            // The payment may reject the set, in which case its message is returned and nothing
            // further changes.
            if (!payment.SetUsePayCards(usedPayCards, out msg))
                return false;

            // Rebuilt from payment.UsePayCards with new item view models, so the display shows
            // what the payment accepted rather than the dialog's own items.
            _usePayCards.Clear();
            //拷贝副本用于外部界面呈现
            _usePayCards.AddRange(
                payment.UsePayCards?.Select(o => new ThirdPayMultipleCardPaymentItemViewModel(this, o)) ??
                new List<ThirdPayMultipleCardPaymentItemViewModel>());

            RequestPayAmount = useTotalAmount;
            if (RequestPayAmount < 0)
            {
                msg = LocalizeExtensions.Localize("Key_请输入正确收款金额", "PeltaLin.PaymentModule", "请输入正确收款金额！");
                return false;
            }

            // For example, cards at 60 and 50 give 110, which is rejected against a payable amount
            // of 100.
            if (RequestPayAmount > PayableAmount)
            {
                msg = LocalizeExtensions.Localize("Key_支付金额大于应支付金额", "PeltaLin.PaymentModule", "支付金额大于应支付金额，请检查！");
                return false;
            }

            if (!base.ConfirmPayAmount(out msg))
                return false;

            Controller.ClosePayCardDialog(this);

            UsedPayCardsChanged?.Invoke(this, EventArgs.Empty);

            // When an amount is still outstanding after these cards, multi-payment mode is enabled
            // so that another method can cover the rest.
            if (PaymentPageViewModel.NeedPayAmount > 0m)
                PaymentPageViewModel.SelectPaymentMethodViewModel.EnableMultiPaymentModeWithHint();

            return true;
        }

        /// <summary>
        /// UseCount and UseTotalAmount are computed properties, so callers must invoke this after
        /// changing card selection or amounts.
        /// </summary>
        public void RefreshUsedPayCardsCountAndTotalAmount()
        {
            RaiseNotifyPropertyChanged("UseCount");
            RaiseNotifyPropertyChanged("UseTotalAmount");
        }

        #region ThirdPayment相关

        protected internal override void StartDoPayDataReport()
        {
            ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
        }

        protected internal override void EndDoPayDataReport()
        {
            var doPayEndTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            var totalTime = doPayEndTick - ulBeginMills;
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Kpi_TechnologyIndex20, (long)totalTime);
        }

        protected internal override bool DoPay()
        {
            if (!(Payment is IPaymentCallable))
            {
                return false;
            }

            var payment = (IPaymentCallable)Payment;

            PayStatus = payment.PayStatus;
            // A stored Error or Paid outcome is reused; any other status is reset first. The
            // VerifyError assignment is overwritten straight away by the status read back.
            if (PayStatus != PayStatus.Error && PayStatus != PayStatus.Paid)
            {
                payment.ResetPayStatus();

                PayStatus = PayStatus.Error;
                PayStatus = payment.PayStatus;
            }

            if (PayStatus == PayStatus.Error)
            {
                return false;
            }
            else if (PayStatus == PayStatus.Paid)
            {
                return true;
            }
            else
            {
                bool ret = payment.DoPay(new System.Action<ProgressStep>(ShowProgressStep));
                PayStatus = payment.PayStatus;
                return ret;
            }
        }

        protected override void ShowProgressStep(ProgressStep step)
        {
            // A password request gets the fixed input-pay-password type. A password-or-verify-code
            // request passes step.CallBackState as the type. Either way the answer is stored in
            // step.Result, and every other message source goes to the base.
            var messageSource = (string)step.MessageSource;
            switch (messageSource)
            {
                case "DoPayRequestPassword":
                    {
                        step.Result = Controller.CheckThirdPayPassword((int)CheckThirdPayPasswordType.InputPayPassowd);
                    }
                    break;
                case "DoPayRequestPasswordOrVerifyCode":
                    {
                        step.Result = Controller.CheckThirdPayPassword((int)step.CallBackState);
                    }
                    break;
                default:
                    {
                        base.ShowProgressStep(step);
                    }
                    break;
            }
        }

        protected internal override bool DoManualCompletion(string transactionNo)
        {
            base.DoManualCompletion(transactionNo);
            return PayStatus == PayStatus.Paid;
        }

        protected internal override bool DoCancelPay()
        {
            // The guest info on the context is cleared before the base cancel. The method then
            // reports true only when PayStatus is Error afterwards.
            Context.GuestInfo = null;
            base.DoCancelPay();
            return PayStatus == PayStatus.Error;
        }

        #endregion

        /// <summary>
        /// Uses the same sum as ConfirmPayAmount but does not write amounts to the cards. For
        /// example, selected items at 30, 0 and 20 give 50.
        /// </summary>
        private decimal GetSelectedPayCardsUseAmount()
        {
            decimal useTotalAmount = 0m;
            foreach (var item in PayCards)
            {
                if (item.IsSelected)
                {
                    var useAmount = item.UseAmount;
                    if (useAmount <= 0)
                        continue;

                    useTotalAmount += useAmount;
                }
            }

            return useTotalAmount;
        }

        private void RestoreSelectedPayCardsInfoHandler()
        {
            RestoreSelectedPayCardsInfo();

            //如果未选择任何一张卡，则取消整个支付
            if (PayCards.All(item => !item.IsSelected))
                UnselectPayment();
        }

        /// <summary>
        /// Throws when the payment is not ICardPayable. Each used card reselects the listed item
        /// with the same number and restores its amount, and items the payment does not use are
        /// then removed. When the payment holds no cards, the list is emptied.
        /// </summary>
        public void RestoreSelectedPayCardsInfo()
        {
            var payment = Payment as ICardPayable;
            if (payment == null)
                throw new Exception(LocalizeExtensions.Localize("内部实现错误", "PeltaLin.PaymentModule"));

            if (payment.UsePayCards != null && payment.UsePayCards.Any())
            {
                foreach (var usedPayCard in payment.UsePayCards)
                {
                    var payCardViewModel = PayCards.FirstOrDefault(t => t.CardNo == usedPayCard.CardNO);
                    if (payCardViewModel != null)
                    {
                        payCardViewModel.IsSelected = true;
                        payCardViewModel.UseAmount = usedPayCard.UseAmount;
                    }
                }

                RemoveUnusedPayCards();
            }
            else
                _payCards.Clear();

            RefreshUsedPayCardsCountAndTotalAmount();
        }

        private void RemoveUnusedPayCards()
        {
            var payment = Payment as ICardPayable;
            if (payment == null)
                throw new Exception(LocalizeExtensions.Localize("内部实现错误", "PeltaLin.PaymentModule"));

            if (payment.UsePayCards != null)
            {
                // Enumerates a copy, because removing from _payCards while enumerating the wrapper
                // over it would throw.
                foreach (var item in PayCards.ToList())
                {
                    if (!payment.UsePayCards.Any(i => i.CardNO == item.CardNo))
                    {
                        _payCards.Remove(item);
                    }
                }
            }

            RefreshUsedPayCardsCountAndTotalAmount();
        }
        #endregion
    }
}
