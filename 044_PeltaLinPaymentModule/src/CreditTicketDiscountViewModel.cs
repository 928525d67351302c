/*
 * Applies one whole-order discount at a time: a new total price, a fixed deduction, or a
 * percentage rate. It keeps the bindable input, preview and applied values in step. Each public
 * DiscountBy entry point first unselects a different active method and then calls Select. A
 * handler then validates the input, records _inputDiscountMethod and computes the Rough preview,
 * and Confirm follows. OnConfirmOperate dispatches on _inputDiscountMethod to push the value into
 * Context. OnUnselectOperate clears whichever method is active from Context before local state
 * returns to no discount. In the price and deduction paths, a non-empty ErrorInfo from the handler
 * stops the chain before Confirm.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.Domain;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    public partial class CreditTicketDiscountViewModel : OrderDiscountOperateViewModel
    {
        #region 属性字段
        /// <summary>
        /// Gate read by OnConfirmOperate: a change-price input is refused with a message unless
        /// this is true.
        /// </summary>
        private bool _isDiscountByChangePriceEnabled = false;
        /// <summary>
        /// Method that has actually been applied to Context; it is set only after Context accepts a
        /// value, and null means no whole-order discount.
        /// </summary>
        private DiscountMethods? _currentDiscountMethod;
        /// <summary>
        /// Order total loaded from Context on select, reset and refresh; it is the base for the
        /// new-price preview and for DiscountedAmount after a confirmed rate or deduction.
        /// </summary>
        private decimal _orderAmount = decimal.Zero;
        /// <summary>
        /// Order amount after the applied discount; it seeds InputNewPrice when change price is
        /// reselected.
        /// </summary>
        private decimal _discountedAmount = decimal.Zero;
        /// <summary>
        /// Rate applied through the rate method; null whenever the applied method is a deduction, a
        /// new price or none.
        /// </summary>
        private decimal? _discountRate;
        private decimal? _inputNewPrice;
        private decimal? _inputDeductionAmount;
        private decimal? _inputDiscountRate;
        /// <summary>
        /// Preview amount shown while typing, before Context is changed.
        /// </summary>
        private decimal _roughDiscountAmount = decimal.Zero;
        /// <summary>
        /// Preview percentage of the discountable part that is kept; 100 means no discount.
        /// </summary>
        private decimal _roughDiscountRate = decimal.Zero;
        private string _errorInfo = string.Empty;

        /// <summary>
        /// Part of the order total that the whole-order discount cannot change, read from Context
        /// in OnSelect; the preview formulas keep it at full price.
        /// </summary>
        private decimal _totalAmountByDisableEntireDiscount = decimal.Zero;

        /// <summary>
        /// Method chosen by the last handler that accepted input; OnConfirmOperate dispatches on
        /// it, and when it is null nothing is applied and CurrentDiscountMethod is cleared.
        /// </summary>
        private DiscountMethods? _inputDiscountMethod = null;
        #endregion
        #region 属性
        /// <summary>
        /// 是否可改价
        /// </summary>
        public bool IsDiscountByChangePriceEnabled
        {
            get { return _isDiscountByChangePriceEnabled; }
            set { _isDiscountByChangePriceEnabled = value; RaiseNotifyPropertyChanged("IsDiscountByChangePriceEnabled"); }
        }
        /// <summary>
        /// 改价命令
        /// </summary>
        public ICommand DiscountByChangePriceCommand { get; private set; }
        /// <summary>
        ///  按新价改价
        /// </summary>
        /// <param name="newPriceString">新价</param>
        /// <returns></returns>
        public bool DiscountByChangePrice(string newPriceString)
        {
            // Text that cannot be parsed resets every input to its neutral value and fails without
            // setting ErrorInfo.
            if (decimal.TryParse(newPriceString, out decimal newPrice))
            {
                return DiscountByChangePrice(newPrice);
            }
            else
            {
                ResetInputDicountInfo();
                InputNewPrice = OrderAmount;
                return false;
            }
        }
        /// <summary>
        /// 按新价改价
        /// </summary>
        /// <param name="newPrice">新价</param>
        /// <returns></returns>
        public bool DiscountByChangePrice(decimal newPrice)
        {
            // A price equal to the page's current order amount counts as success and changes
            // nothing, so no cashier check or Context call happens.
            if (newPrice == this.PaymentPageViewModel.OrderAmount)
            {
                return true;
            }

            // Switching from another method first removes that discount, because only one
            // whole-order method can be active.
            if (CurrentDiscountMethod != DiscountMethods.ChangePrice)
            {
                Unselect();
            }

            // Select runs OnSelect, including the cashier check when the order is pending. The
            // handler runs only if that check passes, and Confirm only if the handler accepts the
            // price.
            if (Select(false))
            {
                DiscountByChangePriceHandler(newPrice);
                if (!string.IsNullOrEmpty(ErrorInfo))
                {
                    return false;
                }
                return Confirm();
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 改价处理
        /// </summary>
        /// <param name="newOrderAmountString"></param>
        /// <returns></returns>
        private void DiscountByChangePriceHandler(string newOrderAmountString)
        {
            // Cleared first so a stale message from an earlier attempt cannot make the caller stop
            // before Confirm.
            ErrorInfo = "";

            // Empty input is treated as still being typed: nothing changes and no error is shown.
            if (string.IsNullOrEmpty(newOrderAmountString))
            {
                return;
            }

            if (!decimal.TryParse(newOrderAmountString, out decimal newOrderAmount))
            {
                ResetInputDicountInfo();
                InputNewPrice = OrderAmount;
                ErrorInfo = "输入金额非法！".Localize("PeltaLin.PaymentModule");
                return;
            }

            DiscountByChangePriceHandler(newOrderAmount);
        }

        /// <summary>
        /// 改价处理
        /// </summary>
        /// <param name="newOrderAmount"></param>
        private void DiscountByChangePriceHandler(decimal newOrderAmount)
        {
            // The check is negative only: any price of zero or more passes here, and Context
            // decides on the value at confirm time.
            ErrorInfo = "";

            bool matchFlag = true;

            if (newOrderAmount < decimal.Zero)
            {
                matchFlag = false;
            }

            if (!matchFlag)
            {
                ResetInputDicountInfo();
                InputNewPrice = OrderAmount;
                ErrorInfo = "输入金额非法！".Localize("PeltaLin.PaymentModule");
                return;
            }

            // Recording the method here is what makes OnConfirmOperate apply a new price and not
            // another kind.
            _inputDiscountMethod = DiscountMethods.ChangePrice;
            InputNewPrice = newOrderAmount;
            RoughDiscountAmount = newOrderAmount;

            // Discountable part of the order; a zero value skips the rate preview so the division
            // below cannot divide by zero.
            var canModifyDiscountAmount = OrderAmount - _totalAmountByDisableEntireDiscount;

            if (canModifyDiscountAmount == decimal.Zero)
            {
                return;
            }

            // Share of the discountable part that is kept, in percent. Example: OrderAmount 100,
            // fixed part 20 and new price 80 give (80 − 20) / 80 × 100 = 75.
            RoughDiscountRate = ((RoughDiscountAmount - _totalAmountByDisableEntireDiscount) / canModifyDiscountAmount) * 100;
        }

        /// <summary>
        /// Discount method
        /// </summary>
        public DiscountMethods? CurrentDiscountMethod
        {
            get { return _currentDiscountMethod; }
            // The caption is refreshed before the change notification, so bound views see the
            // caption that matches the method.
            private set { _currentDiscountMethod = value; RefreshCaption(); RaiseNotifyPropertyChanged("CurrentDiscountMethod"); }
        }
        /// <summary>
        /// Amount of meal
        /// </summary>
        public decimal OrderAmount
        {
            get { return _orderAmount; }
            // Uses the ref overload of RaiseNotifyPropertyChanged from the base class.
            private set { RaiseNotifyPropertyChanged(ref _orderAmount, value, "OrderAmount"); }
        }
        /// <summary>
        /// Amount of discounted
        /// </summary>
        public decimal DiscountedAmount
        {
            get { return _discountedAmount; }
            private set { _discountedAmount = value; RaiseNotifyPropertyChanged("DiscountedAmount"); }
        }
        /// <summary>
        /// Discount rate
        /// </summary>
        public decimal? DiscountRate
        {
            get { return _discountRate; }
            private set
            {
                // Negative rates are dropped silently and the old value stays. Null is still
                // stored, because a comparison of null with 0 is false.
                if (value < 0)
                {
                    return;
                }
                _discountRate = value; RaiseNotifyPropertyChanged("DiscountRate");
            }
        }
        /// <summary>
        /// New meal amount
        /// </summary>
        public decimal? InputNewPrice
        {
            get { return _inputNewPrice; }
            private set { _inputNewPrice = value; RaiseNotifyPropertyChanged("InputNewPrice"); }
        }
        /// <summary>
        /// Amount of deducted
        /// </summary>
        public decimal? InputDeductionAmount
        {
            get { return _inputDeductionAmount; }
            private set { _inputDeductionAmount = value; RaiseNotifyPropertyChanged("InputDeductionAmount"); }
        }
        /// <summary>
        /// 输入折扣比例
        /// </summary>
        public decimal? InputDiscountRate
        {
            get { return _inputDiscountRate; }
            private set { _inputDiscountRate = value; RaiseNotifyPropertyChanged("InputDiscountRate"); }
        }
        /// <summary>
        /// 计算折扣金额
        /// </summary>
        public decimal RoughDiscountAmount
        {
            get { return _roughDiscountAmount; }
            private set { _roughDiscountAmount = value; RaiseNotifyPropertyChanged("RoughDiscountAmount"); }
        }
        /// <summary>
        /// 计算折扣比例
        /// </summary>
        public decimal RoughDiscountRate
        {
            get { return _roughDiscountRate; }
            private set { _roughDiscountRate = value; RaiseNotifyPropertyChanged("RoughDiscountRate"); }
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo
        {
            get { return _errorInfo; }
            private set { _errorInfo = value; RaiseNotifyPropertyChanged("ErrorInfo"); }
        }
        #endregion

        private void RefreshCaption()
        {
            // Deduction and change price get their own captions. Rate, none and any other value
            // fall through to the 整单折扣 caption.
            if(CurrentDiscountMethod.HasValue)
            {
                switch (CurrentDiscountMethod.Value)
                {
                    case DiscountMethods.Deduction:
                        Caption = "Key_整单立减".Localize("PeltaLin.PaymentModule","整单立减");
                        return;
                    case DiscountMethods.DiscountRate:
                        break;
                    case DiscountMethods.ChangePrice:
                        Caption = "Key_整单改价".Localize("PeltaLin.PaymentModule", "整单改价");
                        return;
                    default:
                        break;
                }
            }
            Caption = "Key_整单折扣".Localize("PeltaLin.PaymentModule", "整单折扣");
        }

       

        /// <summary>
        /// 收银员验证
        /// </summary>
        /// <returns></returns>
        public static bool CashierAuthentication(bool enableChangeCashier, CashierAuthVerify cashierAuthKey)
        {
            // The result comes from IsSuccessed on the same args object after RaiseEvent returns,
            // so it depends on a handler setting it during the raise.
            RequestCashierManagerEventArgs args = new RequestCashierManagerEventArgs { CashierAuthVerify = cashierAuthKey, EnableUseCashierManagerAuth = enableChangeCashier };
            new RequestCashierManagerEvent().RaiseEvent(args);
            return args.IsSuccessed;
        }
        /// <summary>
        /// On select handler。验证收银权限码（优先级1）
        /// </summary>
        /// <returns></returns>
        protected override bool OnSelect()
        {
            //挂单时，核对权限
            if (PaymentPageViewModel?.Entrance == PaymentEntrance.PendingTable)
            {
                // Failing the cashier check aborts the select, so the calling DiscountBy method
                // returns false without touching any input.
                if (!CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.AddAddDiscountOrder)))
                {
                    return false;
                }
            }

            // Reloads the page totals before reading OrderAmount and the fixed part, so the
            // previews below start from current figures.
            PaymentPageViewModel.RefreshOrderDiscountAndPayments();
            OrderAmount = Context.OrderAmount;
            _totalAmountByDisableEntireDiscount = Context.GetTotalAmountByDisableEntireDiscount();
            // Seeds the input field of the active method with its applied value, so reopening
            // shows what is in effect. For rate, a null is shown as 100.
            if (CurrentDiscountMethod.HasValue)
            {
                switch (CurrentDiscountMethod.Value)
                {
                    case DiscountMethods.Deduction:
                        InputDeductionAmount = DeductionAmount;
                        break;
                    case DiscountMethods.ChangePrice:
                        InputNewPrice = DiscountedAmount;
                        break;
                    case DiscountMethods.DiscountRate:
                        InputDiscountRate = DiscountRate ?? 100;
                        break;
                    default:
                        break;
                }
            }
            // With nothing applied, the discounted amount is the full order amount, so the preview
            // below starts at no discount.
            if (CurrentDiscountMethod == null)
            {
                DiscountedAmount = OrderAmount;
            }
            RoughDiscountAmount = DiscountedAmount;
            RoughDiscountRate = DiscountRate ?? 100;
            return true;
        }
        /// <summary>
        /// On unselect operate handler.
        /// </summary>
        /// <returns></returns>
        protected override bool OnUnselectOperate()
        {
            // Context is cleared first using the neutral value for each method: rate 100,
            // deduction zero, or a null requested amount. If Context refuses, its message is shown
            // and local state is left as it was.
            string message = string.Empty;

            if (CurrentDiscountMethod != null)
            {
                if (CurrentDiscountMethod == DiscountMethods.DiscountRate)
                {
                    if (Context.SetOrderDiscount(100M, out _, out message))
                    {
                    }
                    else
                    {
                        Controller.ShowMessage(message);
                        return false;
                    }
                }
                else if (CurrentDiscountMethod == DiscountMethods.Deduction)
                {
                    if (Context.SetReductionAmount(decimal.Zero, out message))
                    {
                    }
                    else
                    {
                        Controller.ShowMessage(message);
                        return false;
                    }
                }
                else if (CurrentDiscountMethod == DiscountMethods.ChangePrice)
                {
                    if (Context.SetRequestOrderAmount(null, out message))
                    {
                    }
                    else
                    {
                        Controller.ShowMessage(message);
                        return false;
                    }
                }
                else
                {
                    // A method value outside the three known ones blocks the unselect.
                    return false;
                }
            }

            // Local state goes back to no discount only after Context accepted the clear;
            // DiscountedAmount comes from Context and not from OrderAmount.
            DeductionAmount = decimal.Zero;
            DiscountRate = null;
            DiscountedAmount = Context.GetOrderDiscountBaseOnAmount();

            CurrentDiscountMethod = null;
            InputDeductionAmount = null;
            InputDiscountRate = null;
            InputNewPrice = null;
            RoughDiscountRate = 100;
            RoughDiscountAmount = DiscountedAmount;
           
            return true;
        }
        /// <summary>
        /// On confirm operate handler.
        /// </summary>
        /// <returns></returns>
        protected override bool OnConfirmOperate()
        {
            // The checks run in order: the change reason whenever an input method is set, then the
            // enable flag of that method, then the method's own apply step. The first failure
            // shows its message, where there is one, and returns false.
            const int MaxRateOffcie = 100;
            var message = string.Empty;

            if (_inputDiscountMethod != null && !Context.CheckChangeReason(out string errorMessage))
            {
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    Controller?.ShowMessage(errorMessage);
                }
                return false;
            }
            if (_inputDiscountMethod == DiscountMethods.DiscountRate && !IsDiscountByDiscountRateEnabled)
            {
                Controller.ShowMessage("不支持打折！".Localize("PeltaLin.PaymentModule"));
                return false;
            }
            if (_inputDiscountMethod == DiscountMethods.Deduction && !IsDiscountByDeductionAmountEnabled)
            {
                Controller.ShowMessage("不支持立减！".Localize("PeltaLin.PaymentModule"));
                return false;
            }
            if (_inputDiscountMethod == DiscountMethods.ChangePrice && !IsDiscountByChangePriceEnabled)
            {
                Controller.ShowMessage("不支持改价！".Localize("PeltaLin.PaymentModule"));
                return false;
            }
            if (_inputDiscountMethod == DiscountMethods.DiscountRate)
            {
                if (!InputDiscountRate.HasValue)
                {
                    return false;
                }

                // A rate of exactly 100 means no discount, so the active discount is unselected
                // and the confirm reports false.
                if (InputDiscountRate == MaxRateOffcie)
                {
                    Unselect();
                    return false;
                }
                //如果比例为100则不显示折扣百分比
                if (Context.SetOrderDiscount(InputDiscountRate.Value, out decimal deductionAmount, out message))
                {

                    DeductionAmount = deductionAmount;
                    DiscountedAmount = OrderAmount - DeductionAmount;
                    DiscountRate = InputDiscountRate;
                    CurrentDiscountMethod = DiscountMethods.DiscountRate;

                    return true;
                }
                else
                {
                    Controller.ShowMessage(message);
                    return false;
                }
            }
            if (_inputDiscountMethod == DiscountMethods.ChangePrice)
            {
                if (!InputNewPrice.HasValue)
                {
                    return false;
                }
                // Context receives the requested total. The deduction is then derived locally:
                // OrderAmount 120 with new price 100 gives DeductionAmount 20.
                if (Context.SetRequestOrderAmount(InputNewPrice.Value, out message))
                {
                    DeductionAmount =  OrderAmount - InputNewPrice.Value;
                    DiscountedAmount = InputNewPrice.Value;
                    DiscountRate = null;
                    CurrentDiscountMethod = DiscountMethods.ChangePrice;
                    return true;
                }
                else
                {
                    Controller.ShowMessage(message);
                    return false;
                }
            }
            if (_inputDiscountMethod == DiscountMethods.Deduction)
            {
                if (!InputDeductionAmount.HasValue)
                {
                    return false;
                }
                // The deduction is stored as entered. DiscountedAmount becomes OrderAmount minus
                // it, and DiscountRate is cleared because no rate is in effect.
                if (Context.SetReductionAmount(InputDeductionAmount.Value, out message))
                {
                    DeductionAmount = InputDeductionAmount.Value;
                    DiscountedAmount = OrderAmount - InputDeductionAmount.Value;
                    DiscountRate = null;
                    CurrentDiscountMethod = DiscountMethods.Deduction;
                    return true;
                }
                else
                {
                    Controller.ShowMessage(message);
                    return false;
                }
            }
            // No input method was recorded, so nothing is applied and the result is success with
            // no active method.
            CurrentDiscountMethod = null;
            return true;
        }
        /// <summary>
        /// 重置输入属性
        /// </summary>
        public void ResetInputDicountInfo()
        {
            // Puts every input and preview back to the no-discount state, using a fresh
            // OrderAmount from Context: deduction 0, new price equal to the order amount, and both
            // rates 100.
            const int maxRateOffcie = 100;
            OrderAmount = Context.OrderAmount;
            RoughDiscountAmount = OrderAmount;
            RoughDiscountRate = maxRateOffcie;
            InputDeductionAmount = 0M;
            InputNewPrice = OrderAmount;
            InputDiscountRate = maxRateOffcie;
        }

        public override void RefreshDiscount()
        {
            // Pulls the totals from Context without changing the applied method or the inputs.
            OrderAmount = Context.OrderAmount;
            DeductionAmount = Context.OrderEntireDiscount;
        }

        #region 扣减金额折扣
        /// <summary>
        /// Gate read by OnConfirmOperate for deduction input.
        /// </summary>
        private bool _isDiscountByDeductionAmountEnabled = false;
        /// <summary>
        /// 是否可按抵扣金额打折
        /// </summary>
        public bool IsDiscountByDeductionAmountEnabled
        {
            get { return _isDiscountByDeductionAmountEnabled; }
            set { _isDiscountByDeductionAmountEnabled = value; RaiseNotifyPropertyChanged("IsDiscountByDeductionAmountEnabled"); }
        }
        /// <summary>
        /// 按抵扣金额折扣命令
        /// </summary>
        public ICommand DiscountByDeductionAmountCommand { get; private set; }
        /// <summary>
        /// 按抵扣金额折扣
        /// </summary>
        /// <param name="deductionAmountString">抵扣金额</param>
        /// <returns></returns>
        public bool DiscountByDeductionAmount(string deductionAmountString)
        {
            // Parse failure returns false at once, with no reset and no ErrorInfo, unlike the
            // change-price string overload.
            return decimal.TryParse(deductionAmountString, out decimal deductionAmount) && DiscountByDeductionAmount(deductionAmount);
        }
        /// <summary>
        /// 按抵扣金额折扣
        /// </summary>
        /// <param name="deductionAmount">抵扣金额</param>
        /// <returns></returns>
        public bool DiscountByDeductionAmount(decimal deductionAmount)
        {
            // Unlike DiscountByChangePrice, there is no early return for an unchanged value, so
            // this always goes through Select, including the cashier check on a pending order.
            if (CurrentDiscountMethod != DiscountMethods.Deduction)
            {
                Unselect();
            }

            if (Select(false))
            {
                DiscountByDeductionAmountHandler(deductionAmount);
                if (!string.IsNullOrEmpty(ErrorInfo))
                {
                    return false;
                }

                return Confirm();
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 抵扣金额折扣处理
        /// </summary>
        /// <param name="deductionAmountString">抵扣金额</param>
        /// <returns></returns>
        private void DiscountByDeductionAmountHandler(string deductionAmountString)
        {
            // Same flow as the change-price string handler, except that a parse failure leaves the
            // deduction input at 0.
            ErrorInfo = "";

            if (string.IsNullOrEmpty(deductionAmountString))
            {
                return;
            }

            if (!decimal.TryParse(deductionAmountString, out decimal deductionAmount))
            {
                ResetInputDicountInfo();
                InputDeductionAmount = 0M;
                ErrorInfo = "输入金额非法！".Localize("PeltaLin.PaymentModule");
                return;
            }

            DiscountByDeductionAmountHandler(deductionAmount);
        }
        /// <summary>
        /// 抵扣金额折扣处理
        /// </summary>
        /// <param name="deductionAmount">抵扣金额</param>
        /// <returns></returns>
        private void DiscountByDeductionAmountHandler(decimal deductionAmount)
        {
            // The deduction must lie between zero and GetOrderDiscountBaseOnAmount, both ends
            // included; anything outside resets the inputs and sets ErrorInfo.
            ErrorInfo = "";

            bool matchFlag = true;

            if (deductionAmount < decimal.Zero || deductionAmount > Context.GetOrderDiscountBaseOnAmount())
            {
                matchFlag = false;
            }

            if (!matchFlag)
            {
                ResetInputDicountInfo();
                InputDeductionAmount = 0M;
                ErrorInfo = "输入金额非法！".Localize("PeltaLin.PaymentModule");
                return;
            }

            _inputDiscountMethod = DiscountMethods.Deduction;
            InputDeductionAmount = deductionAmount;

            var orderAmount = Context.GetOrderDiscountBaseOnAmount();
            // Preview total is the discountable base minus the deduction, plus the fixed part.
            // Example: base 80, deduction 10 and fixed part 20 give 90.
            RoughDiscountAmount = orderAmount - deductionAmount + _totalAmountByDisableEntireDiscount;

            // A zero base leaves RoughDiscountRate unchanged to avoid dividing by zero. A
            // deduction can only be zero here, because of the range check.
            if (orderAmount == decimal.Zero)
            {
                return;
            }

            // Same example: (80 − 10) / 80 × 100 = 87.5 percent kept.
            RoughDiscountRate = ((orderAmount - deductionAmount) / orderAmount) * 100;
        }
        #endregion

        #region 补贴率折扣 
        /// <summary>
        /// Gate read by OnConfirmOperate for rate input.
        /// </summary>
        private bool _isDiscountByDiscountRateEnabled = false;
        /// <summary>
        /// 是否可按补贴率打折
        /// </summary>
        public bool IsDiscountByDiscountRateEnabled
        {
            get { return _isDiscountByDiscountRateEnabled; }
            set { _isDiscountByDiscountRateEnabled = value; RaiseNotifyPropertyChanged("IsDiscountByDiscountRateEnabled"); }
        }
        /// <summary>
        /// 按补贴率打折命令
        /// </summary>
        public ICommand DiscountByDiscountRateCommand { get; private set; }
        /// <summary>
        /// 按补贴率打折
        /// </summary>
        /// <param name="deductionAmount">补贴率</param>
        /// <returns></returns>
        public bool DiscountByDiscountRate(decimal deductionAmount)
        {
            // ErrorInfo is not checked before Confirm here. A rejected negative rate leaves
            // _inputDiscountMethod as it was, and Confirm acts on that.
            if (CurrentDiscountMethod != DiscountMethods.DiscountRate)
            {
                Unselect();
            }

            if (Select(false))
            {
                DiscountByDiscountRateHandler(deductionAmount);

                return Confirm();
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 补贴率打折处理
        /// </summary>
        /// <param name="discountRateString">补贴率</param>
        /// <returns></returns>
        private void DiscountByDiscountRateHandler(string discountRateString)
        {
            // Parse failure resets the inputs and puts the rate input back to 100 before setting
            // ErrorInfo.
            const int maxRateOffcie = 100;

            ErrorInfo = "";

            if (string.IsNullOrEmpty(discountRateString))
            {
                return;
            }

            if (!decimal.TryParse(discountRateString, out decimal discountRate))
            {
                ResetInputDicountInfo();
                InputDiscountRate = maxRateOffcie;
                ErrorInfo = "输入金额非法！".Localize("PeltaLin.PaymentModule");
                return;
            }

            DiscountByDiscountRateHandler(discountRate);
        }
        /// <summary>
        /// 补贴率打折处理
        /// </summary>
        /// <param name="discountRate">补贴率</param>
        /// <returns></returns>
        private void DiscountByDiscountRateHandler(decimal discountRate)
        {
            // Only negative rates are rejected; values above 100 pass here.
            const int maxRateOffcie = 100;

            ErrorInfo = "";

            bool matchFlag = true;

            if (discountRate < decimal.Zero)
            {
                matchFlag = false;
            }

            if (!matchFlag)
            {
                ResetInputDicountInfo();
                InputDiscountRate = maxRateOffcie;
                ErrorInfo = "输入金额非法！".Localize("PeltaLin.PaymentModule");
                return;
            }

            _inputDiscountMethod = DiscountMethods.DiscountRate;
            InputDiscountRate = discountRate;

            // Only the discountable part is scaled; a zero value leaves both previews unchanged.
            var canModifyDiscountAmount = OrderAmount - _totalAmountByDisableEntireDiscount;

            if (canModifyDiscountAmount == decimal.Zero)
            {
                return;
            }

            // Example: OrderAmount 100, fixed part 20 and rate 90 give 80 × 90 / 100 + 20 = 92.
            // The line below then recovers (92 − 20) / 80 × 100 = 90.
            RoughDiscountAmount = (canModifyDiscountAmount * discountRate / 100) + _totalAmountByDisableEntireDiscount;
            RoughDiscountRate = (RoughDiscountAmount - _totalAmountByDisableEntireDiscount) / canModifyDiscountAmount * 100;
        }
        #endregion 
    }
}
