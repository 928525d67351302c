/*
 * Represents one pay card in a multi-card payment and holds how much of the order that card will
 * cover. The constructor copies the card's balance, number and use amount, and caches the parent's
 * page view model, payment, context and controller. Every write to UseAmount goes through
 * GetUseAmount, which caps the amount by what is still owed and by the card balance. The parent is
 * then asked to recount the used cards and totals. Selecting a card succeeds only when its status
 * is NORMAL, and then fills UseAmount with the balance; deselecting sets it to zero.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using System.Linq;

namespace PeltaLin.PaymentModule
{
    public class ThirdPayMultipleCardPaymentItemViewModel : Bindable
    {
        #region Constructor
        private decimal _useAmount;
        private bool _isSelected;
        private IPayCard _payCard;
        private ThirdPayMultipleCardPaymentViewModel _paymentViewModel;
        private PaymentPageViewModel _paymentPageViewModel;
        private PeltaLin.Domain.Objects.PaymentCaculateContext _context;
        private IPayment _payment;
        private PaymentViewController _controller;

        /// <summary>
        /// The parent must already have its page view model and controller, because both are read
        /// here.
        /// </summary>
        public ThirdPayMultipleCardPaymentItemViewModel(ThirdPayMultipleCardPaymentViewModel paymentViewModel, IPayCard payCard)
        {
            _paymentViewModel = paymentViewModel;
            _paymentPageViewModel = _paymentViewModel.PaymentPageViewModel;
            _payment = _paymentViewModel.Payment;
            _controller = _paymentViewModel.PaymentPageViewModel.Controller;

            _context = _paymentViewModel.Context;

            _payCard = payCard;
            Balance = _payCard.Balance;
            CardNo = _payCard.CardNO;
            // Written straight to the field, so construction neither clamps the amount nor
            // triggers the parent's refresh.
            _useAmount = _payCard.UseAmount;
        }
        #endregion

        public string CardNo { get; private set; }
        //卡金额
        public decimal CardAmount { get; private set; }

        //卡余额
        public decimal Balance { get; private set; }

        public decimal UseAmount
        {
            get
            {
                return _useAmount;
            }
            set
            {
                SetUseAmount(value, true);
            }
        }

        /// <summary>
        /// Clamps first, then refreshes the parent's totals, then raises the change, so the
        /// parent's recount sees the clamped amount.
        /// </summary>
        private void SetUseAmount(decimal value, bool needRefreshAllSelectedPayCardsDiscountInfo = true)
        {
            _useAmount = GetUseAmount(value);
            _paymentViewModel.RefreshUsedPayCardsCountAndTotalAmount();
            base.RaiseNotifyPropertyChanged("UseAmount");
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Setting true can still leave the card unselected when its status is not NORMAL.
                // Setting false clears the amount through UseAmount, so the parent totals refresh
                // too.
                if (value)
                {
                    //判断
                    this.ToSelectedStateWithMsg();
                }
                else
                {
                    _isSelected = false;
                    UseAmount = decimal.Zero;
                    base.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        public bool ToSelectedStateWithMsg()
        {
            _isSelected = _payCard.Status == CardStatus.NORMAL;

            if (_isSelected)
            {
                // Asks for the full balance; GetUseAmount then trims it to what is still owed.
                UseAmount = Balance;
            }
            else
            {
                UseAmount = decimal.Zero;
                _controller.ShowMessage(string.Format(LocalizeExtensions.Localize("该卡不可支付，状态：{0}", "PeltaLin.PaymentModule"), GetCardStatusText(_payCard.Status)));
            }
            // Raised whether or not the selection succeeded.
            base.RaiseNotifyPropertyChanged("IsSelected");
            return _isSelected;
        }

        public bool ToSelectedStateWithoutMsg()
        {
            // Same as ToSelectedStateWithMsg, except that an unusable card is deselected without
            // showing any message.
            _isSelected = _payCard.Status == CardStatus.NORMAL;

            if (_isSelected)
            {
                UseAmount = Balance;
            }
            else
            { 
                UseAmount = decimal.Zero;
            }
            base.RaiseNotifyPropertyChanged("IsSelected");
            return _isSelected;
        }

        private string GetCardStatusText(CardStatus status)
        { 
            // Maps each listed status to display text. Any status not listed gets the default
            // text.
            switch(status)
            { 
                case CardStatus.NORMAL:
                    return "正常";
                case CardStatus.DEACTIVATE:
                    return "停用";
                case CardStatus.REPORT_LOST:
                    return "挂失";
                case CardStatus.UNRELEASED:
                    return "未发行";
                case CardStatus.REFUND_THE_CARD:
                    return "退卡";
                case CardStatus.CHANGE_THE_CARD:
                    return "换卡";
                case CardStatus.EXPIRED:
                    return "过期";
                case CardStatus.INVALID:
                    return "作废";
                case CardStatus.NOT_STORED:
                    return "制卡未入库";
                default:
                    return "未知";
            }
        }
        /// <summary>
        /// Worked example: PayableAmount 100, with 30 already paid by other payments and 50 on
        /// other selected cards, leaves 20. A request of 40 then becomes 20, and with a balance of
        /// 15 the result is 15. The result is never above the remainder or the balance.
        /// </summary>
        private decimal GetUseAmount(decimal requestUseAmount)
        {
            decimal paiedAmount = _context.PayableAmount - _context.GetPaidAmount(_payment);
            // Counts only the other cards that are selected. This card's current amount is left
            // out, so it is clamped against its own share.
            decimal otherPayAmount = _paymentViewModel.PayCards.Where(o => o != this && o.IsSelected).Sum(o => o.UseAmount);
            paiedAmount -= otherPayAmount;

            // If other payments already exceed the payable amount the remainder is negative, so
            // it is floored at zero here.
            if (paiedAmount < decimal.Zero)
            {
                paiedAmount = decimal.Zero;
            }
            if (paiedAmount < requestUseAmount)
            {
                requestUseAmount = paiedAmount;
            }

            if (Balance < requestUseAmount)
            {
                requestUseAmount = Balance;
            }

            return requestUseAmount;
        }
        public PeltaLin.Domain.Services.IPayCard PayCard
        {
            get
            {
                return _payCard;
            }
        }
    }
}
