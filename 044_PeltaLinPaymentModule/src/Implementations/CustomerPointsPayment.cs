/*
 * Pays part of an order with a member's points through an external points service.
 * QueryCustomerPoints looks the member up by keyword and records the available points, the
 * deductible amount and the currency type. QueryDeductionAmount converts a points figure into a
 * deductible amount, and the caller then sets the amount or points to use. Caculate stores the
 * payment context and checks that the chosen amount matches what is due. DoPay spends it remotely
 * and records the returned order number, and Cannel or DoRefund reverse it with that order number
 * and the payment id. DoPay, Cannel and both DoRefund overloads run under one lock.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.PaymentModule.Implementations {
    public class CustomerPointsPayment : RecordPayment, IPaymentCallable,IPaymentCalculable {
        // 货币类型
        public class CurrencyTypes {
            /// <summary>
            /// These values are compared against CurrencyType, which is copied from the points
            /// query response, to choose what DoPay sends as useValue.
            /// </summary>
            public const string Amount = "amount"; // 金额
            public const string Points = "points"; // 积分
        }
        private string _currencyType;
        /// <summary>
        /// Held by DoPay, Cannel and both DoRefund overloads, so a spend and its reversal never run
        /// at the same time on the same instance.
        /// </summary>
        private readonly object _payingSyncObj = new object();
        /// <summary>
        /// 会员积分支付开关设置
        /// </summary>
        private CustomerPointPaySwitch _customerPointPaySwitch;
        /// <summary>
        /// 会员
        /// </summary>
        private Customer _customer;
        /// <summary>
        /// 可用金额
        /// </summary>
        private decimal _canUseAmount;
        /// <summary>
        /// 使用金额
        /// </summary>
        private decimal _useAmount;
        /// <summary>
        /// 可用积分
        /// </summary>
        private decimal _canUsePoints;
        /// <summary>
        /// 使用积分
        /// </summary>
        private decimal _usePoints;
        /// <summary>
        /// Member search keyword from the last successful QueryCustomerPoints; later deduction
        /// queries and DoPay send it as customerNumber, and a failed query clears it to empty.
        /// </summary>
        private string _keyword;
        /// <summary>
        /// 云端订单号  # 积分支付成功后才会有值
        /// </summary>
        private string _localOrderNo;
        /// <summary>
        /// 外部流水号，唯一标识(long) # 积分支付成功后才会有值
        /// </summary>
        private long _paymentId;

        /// <summary>
        /// Resolved from the object container when the instance is created; every remote call below
        /// goes through it with the same 5000 timeout argument.
        /// </summary>
        private IExternalCustomerPointsService _externalCustomerPointsService = ObjectsContainer.GetObject<IExternalCustomerPointsService>();


        public CustomerPointsPayment(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId) {
            // 加载积分支付开关设置
            var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
            // The switch settings decide whether a member with a nonzero UId is required and which
            // currency type the points query asks for; they are loaded once here and not
            // refreshed.
            _customerPointPaySwitch = paymentRepository.GetCustomerPointPaySwitch(payCode);
        }

        /// <summary>
        /// Set true just before the remote spend, so even a spend that timed out or failed is
        /// reversed remotely by Cannel rather than only marked canceled; ResetPayStatus clears it.
        /// </summary>
        public bool HasPayAction { get; private set; }

        public bool UsePeltalinCustomer {
            get {
                return _customerPointPaySwitch.usePeltalinCustomer == 1;
            }
        }

      

        public string CurrencyType {
            get { return _currencyType; }
            private set { _currencyType = value; }
        }

        public decimal UseAmount {
            get { return _useAmount; }
        }

        /// <summary>
        /// 设置会员 
        /// </summary>
        /// <param name="customer">会员信息</param>
        public void SetCustomer(Customer customer) {
            _customer = customer;
        }

        /// <summary>
        /// 设置使用积分
        /// </summary>
        public void SetUsePoint(decimal usePoints) {
            // _canUsePoints stays zero until QueryCustomerPoints succeeds, so any positive value
            // is rejected before a query; e.g. with 200 available, 250 throws and 150 is kept.
            if (usePoints > _canUsePoints) {
                throw new ArgumentException();
            }
            _usePoints = usePoints;
        }

        /// <summary>
        /// 设置抵扣金额
        /// </summary>
        public void SetUseAmount(decimal useAmount) {
            // Over-large requests are clamped rather than rejected: with 30 deductible, asking for
            // 50 stores 30.
            if (useAmount > _canUseAmount) {
                _useAmount = _canUseAmount;
                return;
            }
            _useAmount = useAmount;
        }

        /// <summary>
        /// 查询积分抵扣金额
        /// </summary>
        public bool QueryDeductionAmount(decimal points, out decimal amount, out string message) {
            // When the member switch is on, a member with a nonzero UId must already be set
            // through SetCustomer; otherwise the call throws instead of returning false.
            if (_customerPointPaySwitch.usePeltalinCustomer == 1) {
                // 判断是否存在会员
                if (_customer == null || _customer.UId == 0) {
                    throw new InvalidOperationException();
                }
            }
            ExternalCustomerPointsQueryDeductionResponseModel response = null;
            var request = new ExternalCustomerPointsQueryDeductionRequestModel();
            request.customerUId = _customer?.UId ?? 0;
            // Uses the keyword and currency type recorded by the last QueryCustomerPoints, so that
            // query has to succeed first.
            request.customerNumber = _keyword;
            request.phone = _customer?.Tel ?? string.Empty;
            request.payMethodCode = paymentCode.ToString();
            request.currencyType = CurrencyType;
            request.balance = points;
            message = string.Empty;
            var success = _externalCustomerPointsService.QueryDeduction(request, 5000, out response, out message);
            if (success) {
                amount = response.deductAmount;
                // The returned amount replaces the ceiling that SetUseAmount clamps to; on failure
                // the ceiling drops to zero, so a later SetUseAmount stores zero.
                _canUseAmount = amount;
                return success;
            }
            amount = default(decimal);
            _canUseAmount = default(decimal);
            return success;
        }

        /// <summary>
        /// 查询会员积分
        /// </summary>
        public bool QueryCustomerPoints(string keyword, out ExternalCustomerPointsQueryPointResponseModel response, out string message) {
            if (_customerPointPaySwitch.usePeltalinCustomer == 1) {
                // 判断是否存在会员
                if (_customer == null || _customer.UId == 0) {
                    throw new InvalidOperationException();
                }
            }
            response = null;
            var request = new ExternalCustomerPointsQueryPointRequestModel();
            // Member id and phone are only sent when the switch is on; otherwise the member is
            // looked up by keyword alone.
            if (_customerPointPaySwitch.usePeltalinCustomer == 1) {
                request.customerUId = _customer?.UId ?? 0;
                request.phone = _customer?.Tel ?? string.Empty;
            }
            request.customerNumber = keyword;
            request.payMethodCode = paymentCode.ToString();
            // The request asks for the currency type from the switch settings, while CurrencyType
            // is taken from the response below.
            request.currencyType = _customerPointPaySwitch.currencyType;
            message = string.Empty;
            var success = _externalCustomerPointsService.QueryPoint(request, 5000, out response, out message);
            if (success) {
                _keyword = keyword; // 记录查询的条件
                _canUseAmount = response.deductAmount; // 可抵扣的金额
                _canUsePoints = response.useBalance; // 可用积分
                CurrencyType = response.currencyType; // 抵扣的方式
                return success;
            }
            // 失败情况
            _keyword = string.Empty;
            CurrencyType = string.Empty;
            _canUseAmount = default(decimal);
            _canUsePoints = default(decimal);
            return success;
        }

        public bool Cannel(Action<ProgressStep> checkProgressCallback) {
            // Nothing was sent to the points service, so cancelling is only a local status change
            // and cannot fail.
            if (HasPayAction == false) {
                PayStatus = PayStatus.Canceled;
                return true;
            }
            var errMessage = string.Empty;
            var isSuccess = false;
            lock (_payingSyncObj) {
                ExternalCustomerPointsCancelPointResponseModel response = null;
                var request = new ExternalCustomerPointsCancelPointRequestModel();
                request.localOrderNo = _localOrderNo; // 云端订单
                request.paymentId = _paymentId.ToString(); // 支付流水
                request.payMethodCode = paymentCode.ToString();
                isSuccess = _externalCustomerPointsService.CancelPoint(request, 5000, out response, out errMessage);
                // Success needs both a true return and a cancelStatus of success; anything else
                // marks the payment Error and returns false.
                if (isSuccess && response.cancelStatus == "success") {
                    PayStatus = PayStatus.Canceled;
                }
                else {
                    isSuccess = false;
                    PayStatus = PayStatus.Error;
                }
                // 取消，设置支付进度信息
                if (string.IsNullOrWhiteSpace(errMessage) == false) {
                    if (checkProgressCallback != null) {
                        checkProgressCallback.Invoke(new ProgressStep { IsSuccess = isSuccess, Message = errMessage, MessageSource = "CannelMessage", Sender = this });
                    }
                }
            }
            return isSuccess;
        }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback) {
            // Manual completion is not offered for points payments; the method always reports
            // false.
            return false;
        }

        public override bool DoPay(Action<ProgressStep> checkProgressCallback) {
            var errMessage = string.Empty;
            var isSuccess = false;
            try {
                // CurrentContext is assigned by Caculate, so DoPay has to follow a Caculate call;
                // without it no spend is attempted and only the error message is reported.
                if (CurrentContext == null) {
                    errMessage = "支付上下文为空，无法完成支付！".Localize();
                }
                else {
                    lock (_payingSyncObj) {
                        PayStatus = PayStatus.Paying; // 支付中
                        // A fresh id on each attempt makes a retry a new remote transaction, and
                        // Cannel and DoRefund always target the latest one.
                        _paymentId = UIdGenerator.CreateNew();
                        ExternalCustomerPointsUsePointResponseModel response = null;
                        var request = new ExternalCustomerPointsUsePointRequestModel();
                        request.customerUId = _customer?.UId ?? 0;
                        request.customerNumber = _keyword;
                        request.phone = _customer?.Tel ?? string.Empty;
                        request.payMethodCode = paymentCode.ToString();
                        request.currencyType = CurrencyType;
                        request.paymentId = _paymentId.ToString();
                        request.sn = CurrentContext.GetOrderSN();
                        // Any other CurrencyType, including the empty value left by a failed
                        // query, leaves useValue at its default.
                        if (CurrencyType == CurrencyTypes.Amount) {
                            request.useValue = _useAmount;
                        }
                        else if (CurrencyType == CurrencyTypes.Points) {
                            request.useValue = _usePoints;
                        }
                        HasPayAction = true;
                        isSuccess = _externalCustomerPointsService.UsePoint(request, 5000, out response, out errMessage);
                        if (isSuccess && response.payStatus == "success") {
                            _localOrderNo = response.localOrderNo;
                            PayStatus = PayStatus.Paid;
                        }
                        else {
                            isSuccess = false;
                            // A timeout, or a message starting with a code of 500 or more as
                            // parsed by PredefinedErrors, leaves the remote result unknown, so
                            // both map to Timeout rather than Error.
                            if (PredefinedErrors.IsTimeOut(errMessage)) {
                                PayStatus = PayStatus.Timeout;
                            }
                            else if (PredefinedErrors.IsWebServerError(errMessage)) {
                                PayStatus = PayStatus.Timeout;
                            }
                            else {
                                if (string.IsNullOrEmpty(errMessage)) {
                                    errMessage = string.Format("调用{0}支付方式时出错！".Localize(), PaymentName);
                                }
                                PayStatus = PayStatus.Error;
                            }
                            // The order number is cleared on any failure, so a later cancel sends
                            // no order number, only the payment id.
                            _localOrderNo = null; // 清除记录
                        }
                    }
                }
            }
            catch (Exception exp) {
                // Any exception ends as Error, with the exception text appended to the message.
                isSuccess = false;
                PayStatus = PayStatus.Error;
                _localOrderNo = null;
                errMessage = string.Format("调用{0}支付方式时出错！信息：".Localize(), PaymentName) + exp.Message;
            }
            // As in Cannel, no progress step is sent when there is no message.
            if (string.IsNullOrEmpty(errMessage) == false) {
                if (checkProgressCallback != null) {
                    checkProgressCallback.Invoke(new ProgressStep { IsSuccess = isSuccess, Message = errMessage, MessageSource = "DoPayMessage", Sender = this });
                }
            }
            return isSuccess;
        }


        /// <summary>
        /// Reverses the last spend like Cannel but records Refunded, and it does not check
        /// HasPayAction, so it always calls the service.
        /// </summary>
        public bool DoRefund(out string msg) {
            msg = string.Empty;
            var isSuccess = false;
            lock (_payingSyncObj) {
                ExternalCustomerPointsCancelPointResponseModel response = null;
                var request = new ExternalCustomerPointsCancelPointRequestModel();
                request.localOrderNo = _localOrderNo;
                request.paymentId = _paymentId.ToString();
                request.payMethodCode = paymentCode.ToString();
                isSuccess = _externalCustomerPointsService.CancelPoint(request, 5000, out response, out msg);
                if (isSuccess && response.cancelStatus == "success") {
                    PayStatus = PayStatus.Refunded;
                }
                else {
                    isSuccess = false;
                    PayStatus = PayStatus.Error;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Wraps the synchronous reversal: exceptions become a message instead of propagating, and
        /// the callback is invoked only when some message exists.
        /// </summary>
        public override bool DoRefund(Action<ProgressStep> checkProgressCallback) {
            string errMessage;
            var isSuccess = false;
            try {
                // 同步请求退款，直接设置Refund状态
                isSuccess = DoRefund(out errMessage);
            }
            catch (Exception exp) {
                errMessage = string.Format("调用{0}支付方式时出错！信息：".Localize(), PaymentName) + exp.Message;
            }
            if (string.IsNullOrEmpty(errMessage) == false) {
                if (checkProgressCallback != null) {
                    checkProgressCallback.Invoke(new ProgressStep { IsSuccess = isSuccess, Message = errMessage, MessageSource = "DoRefundMessage", Sender = this });
                }
            }
            return isSuccess;
        }

        protected override TicketPayment BuildTicketPayment() {
            var ticketPayment = base.BuildTicketPayment();
            // Adds the remote identifiers to the ticket record so the spend can be matched or
            // reversed later.
            ticketPayment.PaymentId = _paymentId;
            ticketPayment.localOrderNo = _localOrderNo;
            return ticketPayment;
        }

        /// <summary>
        /// Only the status and the pay-action flag are cleared here; payment id and order number
        /// stay. Reset clears amounts and the order number but not the status.
        /// </summary>
        public override void ResetPayStatus() {
            PayStatus = PayStatus.Normal;
            HasPayAction = false;
        }

        public void Reset() {
            _canUseAmount = default(decimal);
            _useAmount = default(decimal);
            _localOrderNo = null;
        }

        #region IPaymentCalculable Members

        /// <summary>
        /// Both branches copy _useAmount into PayAmount and BookAmount before checking, so these
        /// stay set even when the check fails.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg) { // 验证时候确认，可以支付
            context.ErrorCode = PaymentErrorCode.Normal;

            msg = string.Empty;
            CurrentContext = context;
            // Absolute values let negative totals compare by magnitude; e.g. a payable of -100 is
            // treated as 100.
            var payableAmount = Math.Abs(context.PayableAmount);
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck)); // 已支付金额
            var requestPayAmount = Math.Abs(context.RequestPayAmount);
            //如果是全部订单结算，则会计算当前支付方法支付的金额
            if (context.FullCheck) {
                if (UsePeltalinCustomer) {      // 判断是否存在会员
                    if (context.Customer == null || context.Customer.UId == 0) {
                        msg = "请设置会员！".Localize();
                        return false;
                    }
                }
                // Whole-order check: the remaining amount must equal the chosen deduction exactly;
                // e.g. 100 payable with 70 already paid leaves 30, so _useAmount must be 30.
                var result = payableAmount - paidAmount;
                PayAmount = _useAmount;
                BookAmount = PayAmount;
                if (result != PayAmount) {
                    msg = "支付金额与会员积分抵扣的金额不一致，请检查！".Localize();
                    return false;
                }
                return true;
            }

            PayAmount = _useAmount;
            BookAmount = PayAmount;
            // For a single payment request, the requested amount must equal the deduction instead.
            if (requestPayAmount != PayAmount) {
                msg = "请求支付的金额与会员积分抵扣的金额不一致，请检查！".Localize();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The amount is always the member-chosen deduction and is never filled in automatically,
        /// which is why GetActualPayAmount ignores the context.
        /// </summary>
        public override bool AllowAutoCalculate { get { return false; } }

        public override decimal GetActualPayAmount(PaymentCaculateContext context) {
            return _useAmount;
        }

        #endregion
    }
}
