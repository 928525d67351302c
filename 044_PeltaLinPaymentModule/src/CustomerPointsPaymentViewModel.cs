/*
 * Drives the dialog where a member pays with external customer points or a stored deductible
 * amount. When the payment is chosen, OnSelectPayment clears state, makes sure a customer is set,
 * and queries the points service by the customer number; the reply's currency type decides whether
 * input is counted as points or as money. SetUseValue clamps what the user types, and the
 * deduction query turns points into money. ConfirmPayAmount checks everything, writes the values
 * into the shared CustomerPointsPayment and closes the dialog. OnSelectPayment then reads
 * _useAmount and _hasConfirmPayAmount to keep or undo the selection.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;
using PeltaLin.PaymentModule.Properties;
using System;
using System.Linq;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule
{
    public class CustomerPointsPaymentViewModel : PaymentViewModel
    {
        private decimal? _useValue;
        private string _searchKeyword;
        private decimal? _canUsePoints;
        private decimal? _canUseBalance;
        private decimal? _remainingAmount;
        private decimal? _deductionAmount;
        private string _currencyType;
        private bool _usePeltalinCustomer;
        /// <summary>
        /// Money to deduct. It starts at 0 and is set directly in amount mode. In points mode, null
        /// means the deduction for the entered points has not been queried yet, so ConfirmPayAmount
        /// must query it first.
        /// </summary>
        private decimal? _useAmount = 0;
        private CustomerPointsPayment _customerPointsPayment;
        /// <summary>
        /// Set only after ConfirmPayAmount fully succeeds and cleared by ResetState.
        /// OnSelectPayment reads it after the dialog closes to tell a confirmed payment from a
        /// cancelled one.
        /// </summary>
        private bool _hasConfirmPayAmount;

        public CustomerPointsPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            // The constructor reads UsePeltalinCustomer from this right away, so payment is
            // expected to be a CustomerPointsPayment.
            _customerPointsPayment = payment as CustomerPointsPayment;

            QueryCustomerPointsCommand = new ActionCommand(QueryCustomerPoints);
            SetUseValueCommand = new ActionCommand<string>(SetUseValue);
            QueryDeductionAmountCommand = new ActionCommand(delegate()
            {
                decimal deductionAmount = 0;
                string message = string.Empty;

                // With no input the value passed is 0, and QueryDeductionAmount then returns true
                // with a deduction of 0 without calling the service.
                if (QueryDeductionAmount(UseValue ?? 0, out deductionAmount, out message))
                {
                    DeductionAmount = deductionAmount;
                    // Storing the queried amount here lets ConfirmPayAmount skip its own deduction
                    // query.
                    _useAmount = deductionAmount;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        message = "未能查询到输入的积分所抵扣的金额！".Localize();
                    }

                    Controller.ShowMessage(message);
                }
            });

            UsePeltalinCustomer = _customerPointsPayment.UsePeltalinCustomer;
        }

        public ICommand QueryDeductionAmountCommand { get; private set; }

        public ICommand QueryCustomerPointsCommand { get; private set; }

        public ICommand SetUseValueCommand { get; private set; }

        public decimal? UseValue
        {
            get { return _useValue; }
            private set
            {
                _useValue = value;
                RaiseNotifyPropertyChanged("UseValue");
            }
        }

        public string SearchKeyword
        {
            get { return _searchKeyword; }
            set
            {
                _searchKeyword = value;
                RaiseNotifyPropertyChanged("SearchKeyword");
            }
        }

        public decimal? CanUsePoints
        {
            get { return _canUsePoints; }
            private set
            {
                _canUsePoints = value;
                RaiseNotifyPropertyChanged("CanUsePoints");
            }
        }

        public decimal? CanUseBalance
        {
            get { return _canUseBalance; }
            private set
            {
                _canUseBalance = value;
                RaiseNotifyPropertyChanged("CanUseBalance");
            }
        }

        public decimal? RemainingAmount
        {
            get { return _remainingAmount; }
            private set
            {
                _remainingAmount = value;
                RaiseNotifyPropertyChanged("RemainingAmount");
            }
        }

        public decimal? DeductionAmount
        {
            get { return _deductionAmount; }
            private set
            {
                _deductionAmount = value;
                RaiseNotifyPropertyChanged("DeductionAmount");
            }
        }

        public string CurrencyType
        {
            get { return _currencyType; }
            private set
            {
                _currencyType = value;
                RaiseNotifyPropertyChanged("CurrencyType");
            }
        }

        public bool UsePeltalinCustomer
        {
            get { return _usePeltalinCustomer; }
            private set
            {
                _usePeltalinCustomer = value;
                RaiseNotifyPropertyChanged("UsePeltalinCustomer");
            }
        }

        protected override bool OnSelectPayment()
        {
            // Clears the values from any earlier use of this payment before the customer check and
            // query run.
            ResetState();

            if (_customerPointsPayment.UsePeltalinCustomer)
            {
                if (Context.Customer == null || Context.Customer.UId == 0)
                {
                    // Opens customer selection so the user can pick a member. The customer is
                    // checked again afterwards because the user may close it without choosing one.
                    PaymentPageViewModel.CustomerEditViewModel.Select();

                    if (Context.Customer == null || Context.Customer.UId == 0)
                    {
                        return false;
                    }
                }
            }

            _customerPointsPayment.SetCustomer(Context.Customer);

            if (_customerPointsPayment.UsePeltalinCustomer)
            {
                // The customer number is the search key. If it is blank, QueryCustomerPoints
                // returns at once, CurrencyType keeps the empty value from ResetState, and the
                // selection is undone below.
                SearchKeyword = Context.Customer.Number;
                QueryCustomerPoints();

                // A failed query sets CurrencyType to null, which this check catches the same way
                // as the empty case.
                if (string.IsNullOrEmpty(CurrencyType))
                {
                    UnselectPayment();
                    return false;
                }
            }

            Controller.OpenUseCustomerPointsDialog(this);

            // The dialog call returns once the dialog closes. The payment counts as selected only
            // if ConfirmPayAmount succeeded and left a positive amount; otherwise the selection is
            // undone.
            if (_useAmount != null && _useAmount > 0 && _hasConfirmPayAmount)
            {
                return base.OnSelectPayment();
            }

            UnselectPayment();
            return false;
        }

        public override bool ConfirmPayAmount(out string msg)
        {
            msg = string.Empty;

            decimal useValue = UseValue ?? 0;
            // The nullable available values fall back to 0 so they can be compared, while the null
            // checks below still use the original properties to tell "not loaded" from "zero".
            decimal useAmount = CanUseBalance ?? 0;
            decimal usePoints = CanUsePoints ?? 0;

            if (CurrencyType == "points")
            {
                if (CanUsePoints == null)
                {
                    msg = "未获取到可用的积分！".Localize();
                    return false;
                }

                if (CanUsePoints == 0)
                {
                    msg = "可用的积分为零！".Localize();
                    return false;
                }

                if (UseValue == null)
                {
                    msg = "请输入要使用的积分！".Localize();
                    return false;
                }

                // For example, with 200 points available, an entry of 250 is rejected here. Input
                // from SetUseValue is already clamped, so this mainly guards values set in other
                // ways.
                if (useValue > usePoints)
                {
                    msg = string.Format("当前可使用的最大积分为{0}.".Localize(), usePoints);
                    return false;
                }

                if (_useAmount == null)
                {
                    decimal deductionAmount = 0;

                    // Entered points have no money value yet, so the service is asked for it here.
                    // On failure the message is shown and also returned in msg.
                    if (QueryDeductionAmount(useValue, out deductionAmount, out msg))
                    {
                        DeductionAmount = deductionAmount;
                        _useAmount = deductionAmount;
                    }
                    else
                    {
                        Controller.ShowMessage(msg);
                        return false;
                    }
                }

                _customerPointsPayment.SetUsePoint(useValue);
                _customerPointsPayment.SetUseAmount(_useAmount ?? 0);
            }
            else if (CurrencyType == "amount")
            {
                if (CanUseBalance == null)
                {
                    msg = "未获取到可抵扣的金额".Localize();
                    return false;
                }

                if (CanUseBalance == 0.0M)
                {
                    msg = "可抵扣的金额为零！".Localize();
                    return false;
                }

                if (UseValue == null)
                {
                    msg = "请输入要抵扣的金额！".Localize();
                    return false;
                }

                if (_useAmount == null)
                {
                    msg = "未设置要抵扣的金额！".Localize();
                    return false;
                }

                // The money amount in _useAmount is checked against the deductible balance, not
                // UseValue.
                if (_useAmount > useAmount)
                {
                    msg = string.Format("当前可抵扣的最大金额为{0}.".Localize(), useAmount);
                    return false;
                }

                _customerPointsPayment.SetUseAmount(_useAmount ?? 0);
            }
            else
            {
                // Any other currency type, including empty or null, cannot be confirmed and gives
                // no message.
                return false;
            }

            // The base confirmation works on RequestPayAmount, so it must carry the payment's
            // final amount before the call.
            RequestPayAmount = _customerPointsPayment.UseAmount;

            if (!base.ConfirmPayAmount(out msg))
            {
                return false;
            }

            // Set before the dialog closes because OnSelectPayment checks this flag as soon as the
            // dialog returns.
            _hasConfirmPayAmount = true;
            Controller.CloseUseCustomerPointsDialog();

            // If the order still has an amount left to pay after this deduction, another payment
            // method is needed, so multi-payment mode is turned on.
            if (PaymentPageViewModel.NeedPayAmount > 0)
            {
                PaymentPageViewModel.SelectPaymentMethodViewModel.EnableMultiPaymentModeWithHint();
            }

            return true;
        }

        //获取可抵扣的金额
        private bool QueryDeductionAmount(decimal points, out decimal deductionAmount, out string message)
        {
            decimal amount = 0;
            message = string.Empty;
            deductionAmount = 0;
            string tmpMsg = string.Empty;

            if (points == 0)
            {
                return true;
            }

            bool? result = LoadingWindow.ShowDialog(Controller.UseCustomerPointsWindowService?.CurrentWindow,
                                                            "查询中...".Localize(),
                                                            delegate ()
                                                            {
                                                                return _customerPointsPayment.QueryDeductionAmount(points, out amount, out tmpMsg);
                                                            });

            // A false or null result from the loading window both count as failure and return the
            // service message.
            if (result == true)
            {
                deductionAmount = amount;
                return true;
            }
            else
            {
                message = tmpMsg;
                return false;
            }
        }

        //查询会员积分
        private void QueryCustomerPoints()
        {
            if (string.IsNullOrWhiteSpace(SearchKeyword))
            {
                return;
            }

            string message = string.Empty;
            ExternalCustomerPointsQueryPointResponseModel response = null;

            bool? result = LoadingWindow.ShowDialog(Controller.UseCustomerPointsWindowService?.CurrentWindow,
                                                            "查询中...".Localize(),
                                                            delegate ()
                                                            {
                                                                return _customerPointsPayment.QueryCustomerPoints(SearchKeyword, out response, out message);
                                                            });

            if (result == true)
            {
                // The reply's deductAmount goes to CanUseBalance and its useBalance goes to
                // CanUsePoints.
                CanUseBalance = response.deductAmount;
                CanUsePoints = response.useBalance;
                CurrencyType = response.currencyType;
            }
            else
            {
                CanUseBalance = null;
                CanUsePoints = null;
                CurrencyType = null;

                if (string.IsNullOrWhiteSpace(message))
                {
                    message = "未查询到会员外部积分相关信息！".Localize();
                }

                Controller.ShowMessage(message);
            }

            // The keyword is cleared after both success and failure, so the search box is empty
            // after every lookup.
            SearchKeyword = string.Empty;
        }

        /// <summary>
        /// Handles each edit of the input text and keeps UseValue within the available range for
        /// the current currency type. Blank input clears UseValue but leaves _useAmount as it was.
        /// Any other currency type ignores the input.
        /// </summary>
        private void SetUseValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                UseValue = null;
                return;
            }

            if (CurrencyType == "amount")
            {
                //如果输入的数字以小数点结尾，这个值可能不是你想要的，需要继续输入，比如1.X,1.0//就不是1的小数
                if (value.EndsWith("."))
                {
                    // A trailing point leaves the previous value in place until more digits are
                    // typed.
                    return;
                }

                decimal parseValue = 0;
                decimal canUseValue = CanUseBalance ?? 0;
                if (!decimal.TryParse(value, out parseValue))
                {
                    // Text that does not parse falls back to the full available value rather than
                    // zero.
                    parseValue = canUseValue;
                }

                if (parseValue > canUseValue)
                {
                    parseValue = canUseValue;
                }

                UseValue = parseValue;
                _useAmount = parseValue;
                // For example, with a balance of 50, typing 30 gives a remaining amount of 20.
                // Typing 80 is clamped to 50 and gives 0. Typing "abc" also becomes 50.
                RemainingAmount = canUseValue - parseValue <= 0 ? 0 : canUseValue - parseValue;
                DeductionAmount = null;
            }
            else if (CurrencyType == "points")
            {
                if (value.EndsWith("."))
                {
                    return;
                }

                decimal parseValue = 0;
                decimal canUseValue = CanUsePoints ?? 0;
                if (!decimal.TryParse(value, out parseValue))
                {
                    parseValue = canUseValue;
                }

                if (parseValue > canUseValue)
                {
                    parseValue = canUseValue;
                }

                UseValue = parseValue;
                RemainingAmount = null;
                DeductionAmount = null;
                // A new point count makes any earlier deduction out of date. Setting this to null
                // makes ConfirmPayAmount query the deduction again unless the query command has
                // already run.
                _useAmount = null;
            }
        }

        private void ResetState()
        {
            CanUsePoints = null;
            CanUseBalance = null;
            // CurrencyType is reset to empty rather than null. OnSelectPayment treats both the
            // same when it decides whether the points query succeeded.
            CurrencyType = string.Empty;
            UseValue = null;
            RemainingAmount = null;
            DeductionAmount = null;
            SearchKeyword = string.Empty;

            _hasConfirmPayAmount = false;
            _customerPointsPayment.Reset();
        }
    }
}
