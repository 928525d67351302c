/*
 * Holds one pay card in the multi-card payment list and decides how much of that card's balance is
 * spent. It takes the parent view model's payment, context and page objects when it is built.
 * Selecting a card asks for its whole balance, and clearing it asks for zero. Every request goes
 * through GetUseAmount, which caps it by what the payment still owes after the other selected
 * cards, then by the card balance. The capped value is stored here and pushed to the IPayCard, and
 * then the change is announced.
 */
namespace PeltaLin.PaymentModule.ViewModel.PaymentViewModels
{
    using System.Linq;
    using System.Windows;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;

    public class ThirdPayMultipleCardPaymentItemViewModel : Bindable
    {
        private decimal _useAmount;
        private bool _isSelected;
        private IPayCard _payCard;
        private ThirdPayMultipleCardPaymentViewModel _paymentViewModel;
        private PaymentPageViewModel _paymentPageViewModel;
        private PaymentCaculateContext _context;
        private IPayment _payment;
        private PaymentViewController _controller;

        /// <summary>
        /// The parent must already expose its page view model, payment, context and controller.
        /// Balance and card number are copied once here and are not re-read from the card later.
        /// </summary>
        public ThirdPayMultipleCardPaymentItemViewModel(ThirdPayMultipleCardPaymentViewModel paymentViewModel, IPayCard payCard)
        {
            _paymentViewModel = paymentViewModel;
            _paymentPageViewModel = _paymentViewModel.PaymentPageViewModel;
            _payment = _paymentViewModel.Payment;
            _controller = _paymentViewModel.PaymentPageViewModel.Controller;
            _context = _paymentViewModel.Context;
            _payCard = payCard;
            Balance = payCard.Balance;
            CardNo = payCard.CardNO;
        }

        public string CardNo
        {
            get;
            private set;
        }

        public decimal Balance
        {
            get;
            private set;
        }

        public decimal UseAmount
        {
            get
            {
                return _useAmount;
            }
            set
            {
                SetUseAmount(value);
            }
        }

        /// <summary>
        /// The stored amount is always the capped result of GetUseAmount, not the raw value. The
        /// same value is written to the IPayCard, because ConfirmPayAmount reads the amount from
        /// the card rather than from this item.
        /// </summary>
        private void SetUseAmount(decimal value, bool needRefreshAllSelectedPayCardsDiscountInfo = true)
        {
            _useAmount = GetUseAmount(value);
            if (_payCard != null)
            {
                _payCard.SetUseAmount(_useAmount);
            }
            RaiseNotifyPropertyChanged("UseAmount");
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                
                this._isSelected = value;
                if (_isSelected)
                {
                    // Selecting asks for the full balance, which GetUseAmount then trims. For
                    // example, payable 100, already paid 20, another selected card using 50 and a
                    // balance of 60 gives 30.
                    this.UseAmount = this.Balance;
                }
                else
                {
                    this.UseAmount = 0M;
                }
                RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// The first cap is the payable amount minus the amount already paid on this payment minus
        /// the other selected cards' amounts. The second cap is the card's own balance, so the
        /// smaller of the request and the two caps is returned.
        /// </summary>
        private decimal GetUseAmount(decimal requestUseAmount)
        {
            //最多不能超过该所支付方式能用的最大额度
            decimal canUseAmount = _context.PayableAmount - _context.GetPaidAmount(_payment);

            // Only other selected items count, so an unselected card never reduces the room left
            // for this one.
            decimal totalUseAmount = _paymentViewModel.PayCards.Where(o => o != this && o.IsSelected).Sum(o => o.UseAmount);
            canUseAmount -= totalUseAmount;

            if (canUseAmount < requestUseAmount)
            {
                requestUseAmount = canUseAmount;
            }

            //最多不能超过该消费卡上的余额
            if (Balance < requestUseAmount)
            {
                requestUseAmount = Balance;
            }
            return requestUseAmount;
        }

        public IPayCard PayCard
        {
            get { return _payCard; }
        }
    }
}
