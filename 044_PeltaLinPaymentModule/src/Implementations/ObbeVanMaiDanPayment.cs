/*
 * Settles a sale against a bill looked up by a scanned code through IThirdCouponServices, and
 * turns that bill into ticket payment lines. SearchScanCode fetches the bill and wraps it in
 * ObbeVanMaiDanInfo, which checks each listed voucher against local coupon data. Caculate then
 * requires the requested amount to equal the bill total, and DoPay marks the bill used under the
 * id made during the search. MaiDanInfo and _useUid are set by the search, so a search must come
 * before Caculate, DoPay, refunds and BuildTicketPayments. HasPayAction records whether DoPay
 * reached the service, and this decides whether Cancel can finish locally.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.PaymentModule.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 抖音买单支付方式
    /// </summary>
    class ObbeVanMaiDanPayment : RecordPayment, ICouponPayment
    {

        ///抖音买单的付款方式代码
        public const int PAYCODE = -9897;

        /// <summary>
        /// Use id sent as useUid in DoPay. It is reset to 0 at the start of every search and set
        /// again only after a successful query.
        /// </summary>
        long _useUid = 0;

        /// <summary>
        /// Resolved once per instance and shared by the search, use and refund calls.
        /// </summary>
        IThirdCouponServices _thirdCouponServices = ObjectsContainer.GetObject<IThirdCouponServices>(false);

        public ObbeVanMaiDanPayment(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
        }
        /// <summary>
        /// 搜索并查看支付码
        /// </summary>
        /// <param name="scanCode"></param>
        /// <param name="message"></param>
        /// <returns>无效返回false</returns>
        public bool SearchScanCode(string scanCode, out string message)
        {
            // Earlier results are cleared first, so an empty or rejected code leaves no old bill
            // behind. DoPay then reports that the bill information is empty.
            message = string.Empty;
            MaiDanInfo = null;
            _useUid = 0;
            if (!string.IsNullOrEmpty(scanCode))
            {
                QueryMaiDanInfoResponseModel queryMaiDanInfoResponseModel = null;
                if (_thirdCouponServices.QueryObbeVanMaiDanInfo(scanCode, out queryMaiDanInfoResponseModel, out message))
                {
                    // The id is created after the query succeeds but before the vouchers are
                    // checked.
                    _useUid = UIdGenerator.CreateNew();
                    ObbeVanMaiDanInfo maiDanInfo = new ObbeVanMaiDanInfo(queryMaiDanInfoResponseModel);
                    // If any voucher on the bill fails local validation, the whole search fails
                    // and message carries the validation text.
                    if (maiDanInfo.LoadPeltalinCoupon(out message))
                    {
                        //使用者只判断是否有效 无需判断是否可以使用 可以使用的判断在收银界面用买单码在代金券支付方式搜索后判断
                        //带前缀的需要获取优惠券信息
                        this.MaiDanInfo = maiDanInfo;
                        return true;
                    }
                }
            }
            // Returns false for an empty code, a failed query or a failed voucher load. For an
            // empty code, message stays empty.
            return false;
        }

        /// <summary>
        /// Set just before the service call in DoPay, so it is true even when that call fails or
        /// throws. Only ResetPayStatus clears it.
        /// </summary>
        public bool HasPayAction
        {
            get;
            private set;
        }
        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            string msg = string.Empty;
            bool result = false;

            try
            {
                if (MaiDanInfo == null)
                {
                    msg = "买单信息为空，无法完成支付！".Localize("PeltaLin.PaymentModule");
                }
                else
                {
                    this.WriteInfo("Pay", "Call", string.Empty);
                    // Set before the remote call so that Cancel treats any attempted use as
                    // possibly consumed on the remote side.
                    this.HasPayAction = true;

                    // The customer and ticket ids fall back to 0 when there is no customer, or
                    // when the context is not a PaymentCaculateContext.
                    result = _thirdCouponServices.UseObbeVanMaiDanOrder(new UseMaiDanOrderRequestModel()
                    {
                        useUid = this._useUid,
                        useCustomerUid = CurrentContext?.Customer?.UId ?? 0L,

                        localOrderNo = MaiDanInfo.LocalOrderNo,
                        usedByTicketUid = (CurrentContext as PaymentCaculateContext)?.OrderUId ?? 0L
                    }, out msg);

                    if (result)
                    {
                        PayStatus = PayStatus.Paid;
                    }
                    else
                    {
                        PayStatus = PayStatus.Error;
                    }

                    // The return value is taken from PayStatus, so the result always matches the
                    // recorded status.
                    result = PayStatus == PayStatus.Paid;
                }
            }
            catch (Exception ex)
            {
                // On an exception, result stays false and PayStatus keeps whatever value it had
                // before the call.
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize("PeltaLin.PaymentModule"), this.PaymentName) + ex.Message;
            }

            // The callback hears about the outcome only when there is a message. A success that
            // returns an empty msg reports nothing.
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    IsSuccess = result,
                    Message = msg,
                    MessageSource = "DoPayMessage",
                    Sender = this
                });
            }

            return result;
        }
        public override bool Cancel(Action<ProgressStep> checkProgressCallback)
        {
            // When DoPay never reached the service, cancelling needs no remote step: the status
            // becomes Canceled and the method returns true. Otherwise the use cannot be reversed
            // here, so the operator is asked to check the code by hand, the status becomes Error
            // and the method returns false.
            if (!this.HasPayAction)
            {
                PayStatus = PayStatus.Canceled;
                WriteInfo("Cancel", "PayStatus.Canceled", string.Empty);
                return true;
            }
            if (checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    Message = "请手动确认顾客抖音APP上买单码是否已核销",
                    MessageSource = "CannelMessage"
                });
            }
            PayStatus = PayStatus.Error;
            WriteInfo("Cancel", "PayStatus.Error", string.Empty);
            return false;
        }
        /// <summary>
        /// Forwards to Cancel unchanged.
        /// </summary>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            return Cancel(checkProgressCallback);
        }
        /// <summary>
        /// Wraps DoRefund(out string) in the same message and callback pattern as DoPay. If the
        /// inner call throws, result stays false and the status is whatever the inner call had set
        /// by then.
        /// </summary>
        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg = string.Empty;
            bool result = false;
            try
            {
                result = DoRefund(out msg);
            }
            catch (Exception ex)
            {
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize("PeltaLin.PaymentModule"), this.PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    IsSuccess = result,
                    Message = msg,
                    MessageSource = "DoRefundMessage",
                    Sender = this
                });
            }
            return result;
        }

        /// <summary>
        /// The refund is keyed by LocalOrderNo. Because that property returns an empty string when
        /// there is no response, a missing bill and an empty order number both take the logging
        /// branch. Every path that returns sets PayStatus: Refunded only when the service accepts
        /// the cancel, Error otherwise.
        /// </summary>
        public bool DoRefund(out string msg)
        {
            msg = string.Empty;
            bool result = false;
            string localOrderNO = MaiDanInfo?.LocalOrderNo;
            if (!string.IsNullOrEmpty(localOrderNO))
            {
                WriteInfo("Refund", "Call", string.Empty);

                if (_thirdCouponServices.CancelObbeVanMaiDanOrder(localOrderNO, out msg))
                {
                    result = true;
                }
            }
            else
            {
                WriteInfo("Refund", "localOrderNo is null", string.Empty);
            }

            if (result)
            {
                WriteInfo("Refund", "PayStatus.Refunded", string.Empty);
                PayStatus = PayStatus.Refunded;
            }
            else
            {
                WriteInfo("Refund", "PayStatus.Error", string.Empty);
                PayStatus = PayStatus.Error;
            }
            return result;
        }

        /// <summary>
        /// Clearing HasPayAction makes the next Cancel a local-only cancel again.
        /// </summary>
        public override void ResetPayStatus()
        {
            PayStatus = PayStatus.Normal;
            HasPayAction = false;
        }

        /// <summary>
        /// Builds the single discount entry for the bill itself, listing every product in the
        /// current context with its full quantity. Returns an empty list when no bill is loaded.
        /// </summary>
        private List<TicketPaymentDiscount> GetMaiDanBalancePaymentDiscounts()
        {
            List<TicketPaymentDiscount> ticketPaymentDiscounts = new List<TicketPaymentDiscount>();
            if (this.MaiDanInfo != null)
            {
                var orderProducts = CurrentContext?.ProductsForPaymentPlatform;
                List<PaymentDiscountProduct> discountProducts = new List<PaymentDiscountProduct>();
                if (orderProducts != null)
                {
                    foreach (var item in orderProducts)
                    {
                        discountProducts.Add(new PaymentDiscountProduct()
                        {
                            barcode = item.barcode,
                            promotionComboGroupBatchUid = item.promotionComboGroupBatchUid,
                            promotionComboGroupUId = item.promotionComboGroupUId,
                            quantity = item.quantity
                        });
                    }
                }

                TicketPaymentDiscount discount = new TicketPaymentDiscount();
                // Gross before discounts minus the amount actually received. For example, 100 − 85
                // gives a discount of 15.
                discount.discountAmount = this.MaiDanInfo.FinalPayAmountNoDiscounts - this.MaiDanInfo.FinalPayAmountActualReceive;
                discount.type = "goods";
                discount.discountType = "DOUYINMAIDAN_DISCOUNT";
                discount.discountTimes = 1;
                discount.Products = discountProducts;
                discount.isOpenIncome = true;
                discount.couponBusiAmount = this.MaiDanInfo.FinalPayAmountNoDiscounts;
                ticketPaymentDiscounts.Add(discount);
            }
            return ticketPaymentDiscounts;
        }

        /// <summary>
        /// Builds one discount entry per voucher in the given group, and each entry lists all
        /// products in the context. Returns an empty list when no bill is loaded or the bill has no
        /// voucher list.
        /// </summary>
        private List<TicketPaymentDiscount> GetMaiDanCouponPaymentDiscounts(IEnumerable<ObbeVanMaiDanCouponItemInfo> obbeVanMaiDanCouponItemInfos)
        {
            List<TicketPaymentDiscount> ticketPaymentDiscounts = new List<TicketPaymentDiscount>();
            if (this.MaiDanInfo != null && MaiDanInfo.ObbeVanMaiDanCouponItemInfos != null)
            {
                foreach (var item in obbeVanMaiDanCouponItemInfos)
                {
                    var orderProducts = CurrentContext?.ProductsForPaymentPlatform;
                    List<PaymentDiscountProduct> discountProducts = new List<PaymentDiscountProduct>();
                    if (orderProducts != null)
                    {
                        foreach (var product in orderProducts)
                        {
                            discountProducts.Add(new PaymentDiscountProduct()
                            {
                                barcode = product.barcode,
                                promotionComboGroupBatchUid = product.promotionComboGroupBatchUid,
                                promotionComboGroupUId = product.promotionComboGroupUId,
                                quantity = product.quantity
                            });
                        }
                    }

                    TicketPaymentDiscount discount = new TicketPaymentDiscount();
                    // Face value minus settlement. For example, a 50 voucher settled at 40 gives
                    // 10.
                    discount.discountAmount = item.CouponAmount - item.RealIncome;
                    discount.type = "goods";
                    discount.discountType = "PROMOTION_CASH_BACK";
                    discount.discountCode = "17";
                    discount.discountName = item.PromotionCoupon?.Name;
                    discount.discountTimes = 1;
                    // Both rule fields are null when no promotion rule was found for the coupon.
                    discount.discountRuleUid = item.PromotionRule?.UId;
                    discount.promotionRuleUserId = item.PromotionRule?.UserId;
                    discount.Products = discountProducts;
                    discount.isOpenIncome = true;
                    discount.couponBusiAmount = item.CouponAmount;
                    discount.isCoupon = true;
                    ticketPaymentDiscounts.Add(discount);
                }
            }
            return ticketPaymentDiscounts;
        }

        /// <summary>
        /// 手工完成
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            return false;
        }

        /// <summary>
        /// Prefixes every log entry with the class name so entries from this payment can be told
        /// apart.
        /// </summary>
        private void WriteInfo(string method, string description, string message)
        {
            base.WriteInfo(nameof(ObbeVanMaiDanPayment), method, description, message);
        }
        #region Override
        /// <summary>
        /// Stores the context as CurrentContext, which DoPay and BuildTicketPayments read later.
        /// All amounts are taken as absolute values, so the sign of the context amounts does not
        /// matter. PayAmount and BookAmount are always the bill TotalAmount, or 0 with no bill.
        /// With no bill, the check passes only when the compared amount is also 0.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            this.CurrentContext = context;
            decimal noPayAmount = Math.Abs(context.PayableAmount);
            decimal paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requestPayAmount = Math.Abs(context.RequestPayAmount);
            if (context.FullCheck)
            {
                //若为全额支付则按全额支付计算
                decimal canPayAmt = noPayAmount - paidAmount;
                this.PayAmount = this.MaiDanInfo?.TotalAmount ?? 0M;
                this.BookAmount = this.PayAmount;
                if (canPayAmt != this.PayAmount)
                {
                    msg = "请求支付的金额与买单的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                this.PayAmount = this.MaiDanInfo?.TotalAmount ?? 0M;
                this.BookAmount = this.PayAmount;
                if (requestPayAmount != this.PayAmount)
                {
                    msg = "请求支付的金额与买单的金额不一致，请检查！".Localize("PeltaLin.PaymentModule");
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// The business amount is the gross before discounts, not TotalAmount.
        /// </summary>
        public override void OnPreparePaymentProcess()
        {
            base.OnPreparePaymentProcess();
            this.BusiPayAmount = MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0M;
        }
        /// <summary>
        /// The first line covers the bill at its gross amount, with its own discount details. Each
        /// further line covers one voucher group.
        /// </summary>
        public override IEnumerable<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            decimal totalPayment = this.MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0M;
            this.BusiPayAmount = totalPayment;


            var payment = new TicketPayment()
            {
                UId = this.TicketPaymentId,
                Amount = this.MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0,
                TicketUId = CurrentContext?.OrderUId ?? RefundContext?.OrderUId ?? 0L,//这里也需要设置否则导单的时候 整个支付记录会丢失
                PaymentDiscountAmount = GetPaymentTotalDiscountAmount(),
                PayMethod = PaymentStringId, // 支付方式名称 用对应的字符串Id
                PayMethodCode = PAYCODE,
                ReceivedAmount = this.MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0,
                PayMethodName = this.PaymentName,
                BusiAmount = this.MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0,
                BusiReceivedAmount = this.MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0,
                localOrderNo = this.MaiDanInfo?.LocalOrderNo ?? string.Empty
            };
            payment.discountDetails = GetMaiDanBalancePaymentDiscounts();
            // Replaces the initializer value with the sum of the bill's discount details.
            payment.PaymentDiscountAmount = payment.discountDetails?.Sum(o => o.discountAmount) ?? 0M;

            ticketPayments.Add(payment);

            PaymentServices paymentServices = new PaymentServices();
            // The checkout payment methods are loaded so that each voucher group can be posted
            // under its configured method.
            var paymentMethods = paymentServices.GetPayments(PaymentEntrance.Checkout);
            const int defaultCoupounPayCode = -201;
            // Vouchers are grouped by their custom receiving payment code, and a voucher without a
            // usable code falls into the default group -201. Each group becomes one extra ticket
            // payment line, so two vouchers with codes 5 and 5 and one with no code produce two
            // lines. With no bill or no voucher list loaded, no voucher lines are added.
            foreach (var group in (this.MaiDanInfo?.ObbeVanMaiDanCouponItemInfos ?? Enumerable.Empty<ObbeVanMaiDanCouponItemInfo>()).GroupBy(
                o => o.CouponIncomeCustomPaymethod ?? defaultCoupounPayCode).ToList())
            {
                // A group whose code matches no checkout method, for example code 5 with no method
                // 5 set up, is posted through a new record payment with code −201.
                var payInstance = paymentMethods.FirstOrDefault(o => o.GetPaymentCode() == group.Key);
                if (payInstance == null)
                {
                    payInstance = new RecordPayment(-201, "代金券".Localize("PeltaLin.PaymentModule"), "代金券")
                    {
                        PayMethodType = PayMethodType.Voucher
                    };
                }
                payInstance.InitTicketPaymentId();
                // The cast requires every matched method to be a RecordPayment. Any other type
                // throws InvalidCastException.
                var couponPayment = (RecordPayment)payInstance;
                // The group's face values are summed. For example, vouchers of 30 and 20 give 50.
                couponPayment.PayAmount = group.Sum(o => o.CouponAmount);
                payInstance.CurrentContext = CurrentContext;
                // Only the first built line is used. If none is built, the group adds no line.
                var couponTicketPayment = couponPayment.BuildTicketPayments().FirstOrDefault();
                if (couponTicketPayment != null)
                {
                    var discounts = GetMaiDanCouponPaymentDiscounts(group);
                    couponTicketPayment.discountDetails = discounts;
                    couponTicketPayment.PaymentDiscountAmount = discounts == null ? 0M : discounts.Sum(o => o.discountAmount);
                    ticketPayments.Add(couponTicketPayment);
                }
            }
            return ticketPayments;
        }

        /// <summary>
        /// Returns false, because the amount is fixed by the bill and not by the remaining balance.
        /// </summary>
        public override bool AllowAutoCalculate
        {
            get { return false; }
        }

        /// <summary>
        /// Ignores the context and returns the bill TotalAmount, or 0 when no bill is loaded.
        /// </summary>
        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            if (MaiDanInfo != null)
            {
                return MaiDanInfo.TotalAmount;
            }
            return 0M;
        }
        #endregion

        /// <summary>
        /// 当前的买单信息
        /// </summary>
        public ObbeVanMaiDanInfo MaiDanInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Wraps one query response. Every amount reads as 0 and the order number reads as empty
        /// when the response is null.
        /// </summary>
        public class ObbeVanMaiDanInfo
        {
            private QueryMaiDanInfoResponseModel _queryMaiDanInfoResponseModel;
            public ObbeVanMaiDanInfo(QueryMaiDanInfoResponseModel queryMaiDanInfoResponseModel)
            {
                this._queryMaiDanInfoResponseModel = queryMaiDanInfoResponseModel;
            }

            /// <summary>
            /// 抖音买单优惠之前的实付金额
            /// </summary>
            public decimal TotalAmount
            {
                // Used by Caculate and GetActualPayAmount. FinalPayAmountNoDiscounts is used for
                // the ticket lines, and its difference from FinalPayAmountActualReceive is the
                // bill discount.
                get { return _queryMaiDanInfoResponseModel?.totalAmount ?? 0M; }
            }
            /// <summary>
            /// 本地订单号
            /// </summary>
            public string LocalOrderNo
            {
                get { return _queryMaiDanInfoResponseModel?.localOrderNo ?? string.Empty; }
            }
            /// <summary>
            /// 买单优化前的实付金额
            /// </summary>
            public decimal FinalPayAmountNoDiscounts
            {
                get { return _queryMaiDanInfoResponseModel?.finalPayAmountNoDiscounts ?? 0M; }
            }
            /// <summary>
            /// 买单优化后的实付金额
            /// </summary>
            public decimal FinalPayAmountActualReceive
            {
                get { return _queryMaiDanInfoResponseModel?.finalPayAmountActualReceive ?? 0M; }
            }

            internal QueryMaiDanInfoResponseModel QueryMaiDanInfoResponseModel
            {
                get { return _queryMaiDanInfoResponseModel; }
            }

            //买单使用的优惠券信息
            public IEnumerable<ObbeVanMaiDanCouponItemInfo> ObbeVanMaiDanCouponItemInfos
            {
                get;private set;
            }

            /// <summary>
            /// First sets the list to a new empty one, so it is not null even when loading fails.
            /// Each entry is validated by its peltalinCouponCode, and loading stops at the first
            /// failure, returning false with that message and keeping the entries added so far. A
            /// response with no entries returns true with an empty list.
            /// </summary>
            internal bool LoadPeltalinCoupon(out string message)
            {
                message = string.Empty;

                List < ObbeVanMaiDanCouponItemInfo > couponItemInfos = new List<ObbeVanMaiDanCouponItemInfo>();
                ObbeVanMaiDanCouponItemInfos = couponItemInfos;
                if (_queryMaiDanInfoResponseModel?.maiDanCouponItemInfoList != null &&
                     _queryMaiDanInfoResponseModel?.maiDanCouponItemInfoList?.Any() == true)
                {
                    InstanceFactory.Current.GetInstance<IThirdCouponServices>();
                    foreach (var item in _queryMaiDanInfoResponseModel.maiDanCouponItemInfoList)
                    {
                        PromotionCoupon coupon = null;
                        // Success requires both a passing validation and a non-null coupon, so
                        // every stored item has a coupon.
                        if (new PeltaLinCouponFastConsume().ValidateCoupon(item.peltalinCouponCode,null,out coupon,out message)
                            && coupon != null)
                        {
                            couponItemInfos.Add(new ObbeVanMaiDanCouponItemInfo(item, coupon));
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public class ObbeVanMaiDanCouponItemInfo
        {
            /// <summary>
            /// Null amounts from the response become 0. The coupon must not be null, because
            /// RealIncome and the rule lookup read it directly.
            /// </summary>
            public ObbeVanMaiDanCouponItemInfo(MaiDanCouponItemInfo maiDanCouponItemInfo, PromotionCoupon promotionCoupon)
            {
                PromotionCoupon = promotionCoupon;
                Name = PromotionCoupon?.Name??string.Empty;
                CouponAmount = maiDanCouponItemInfo.couponAmount ?? 0M;
                UserPayAmount = maiDanCouponItemInfo.userPayAmount ?? 0M;
                UserShouldPayAmount = maiDanCouponItemInfo.userShouldPayAmount ?? 0M;
                // The reported realIncome is used only when it is positive; otherwise the local
                // CouponIncomeValue is used. For example, realIncome 0 with a CouponIncomeValue of
                // 40 gives 40.
                RealIncome = maiDanCouponItemInfo.realIncome != null && maiDanCouponItemInfo.realIncome > 0
                    ? maiDanCouponItemInfo.realIncome ?? 0M
                    : promotionCoupon.CouponIncomeValue ?? 0M;
                // The rules linked to the coupon are looked up once, when the item is built.
                // PromotionRule takes the first one, or null when none is found.
                var promotionRules = ObjectsContainer.GetObject<IPromotionRuleRepository>(false).
                    GetPromotionRuleByPromotionCouponUIds(new List<long>() { promotionCoupon.Uid });
                promotionRules.Count();
                PromotionRule = promotionRules?.FirstOrDefault();
            }
            /// <summary>
            /// 优惠券的名称
            /// </summary>
            public string Name { get; }
            /// <summary>
            /// 优惠券总额
            /// </summary>
            public decimal CouponAmount { get; }
            /// <summary>
            /// 用户支付金额
            /// </summary>
            public decimal UserPayAmount { get; }
            /// <summary>
            /// 优惠券结算金额
            /// </summary>
            public decimal RealIncome { get; }
            /// <summary>
            /// 优惠券用户应付金额
            /// </summary>
            public decimal UserShouldPayAmount { get; }

            /// <summary>
            /// 本地优惠券数据
            /// </summary>
            public PromotionCoupon PromotionCoupon { get; }
            /// <summary>
            /// 优惠券设定信息 可能为null
            /// </summary>
            public PromotionRule PromotionRule { get; }

            /// <summary>
            /// 收款自定义付款方式 
            /// </summary>
            public int? CouponIncomeCustomPaymethod
            {
                // Parses the coupon's payment code text. "5" gives 5, while a blank value, a
                // missing coupon or "abc" gives null. A null value sends the voucher to the −201
                // group in BuildTicketPayments.
                get
                {
                    int result = 0;
                    if (!string.IsNullOrWhiteSpace(this.PromotionCoupon?.CouponIncomeCustomPaymethod))
                    {
                        if (int.TryParse(this.PromotionCoupon?.CouponIncomeCustomPaymethod, out result))
                        {
                            return result;
                        }
                    }
                    return null;
                }
            }
        }
    }
}
