/*
 * Settles an order with a scanned bill code through the third-party coupon service. SearchScanCode
 * must succeed first: it asks the service to prepare the bill and stores the code, a fresh unique
 * id and a MeiTuanMaiDanInfo wrapping the response. Caculate checks the requested amount against
 * that bill's total. DoPay consumes the code, sending a per-coupon, per-product discount split,
 * and DoRefund or Cancel undo or flag it. BuildTicketPayments turns the prepared bill into ticket
 * payment records, adding one extra coupon payment for the bill's coupons, while the nested
 * classes copy the service response into null-safe read-only values.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 美团买单
    /// </summary>
    class MeiTuanMaiDanPayment : RecordPayment, IPaymentCallable, ICouponPayment
    {
        /// <summary>
        /// Used as the PayMethodCode of the main ticket payment built in BuildTicketPayments.
        /// </summary>
        public const int PAYCODE = -5021;
        


        /// <summary>
        /// Set only by a successful SearchScanCode and sent as the code when the bill is consumed
        /// in DoPay.
        /// </summary>
        public string ScanCode { get; private set; } = string.Empty;
        /// <summary>
        /// Resolved from ObjectsContainer when the instance is created and used for the prepare,
        /// consume and refund calls.
        /// </summary>
        IThirdCouponServices _thirdCouponServices = ObjectsContainer.GetObject<IThirdCouponServices>();
        /// <summary>
        /// Generated anew on each successful SearchScanCode and reset to 0 otherwise; DoPay sends
        /// it as useUid, so each prepared bill is consumed under its own id.
        /// </summary>
        long _useUid;
        public MeiTuanMaiDanPayment(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId)
        {
            
        }
    
        /// <summary>
        /// Returns true only when the code is non-empty and the service's prepare call succeeds;
        /// message carries the service's text on failure and stays empty for an empty code.
        /// </summary>
        public bool SearchScanCode(string scanCode, out string message)
        {
            message = string.Empty;
            // All earlier bill state is cleared before the lookup, so a failed or empty search
            // leaves MaiDanInfo null and DoPay then refuses to pay instead of reusing an older
            // bill.
            this.MaiDanInfo = null;
            ScanCode = string.Empty;
            _useUid = 0L;
            if (!string.IsNullOrEmpty(scanCode))
            {
                PrepareMeiTuanMaiDanResponseModel resultModel = null;
                if (_thirdCouponServices.PrepareMeiTuanMaiDan(scanCode, out resultModel, out message))
                {
                    // A new id is drawn only after the service accepts the code, so a failed
                    // lookup leaves _useUid at 0.
                    _useUid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
                    this.ScanCode = scanCode;
                    MaiDanInfo = new MeiTuanMaiDanInfo(resultModel);
                    return true;
                }
            }
            return false;
        }

       
        /// <summary>
        /// Set to true by DoPay just before the consume call, whether that call then succeeds,
        /// fails or throws, and cleared only by ResetPayStatus; Cancel uses it to decide whether
        /// the code may already have been consumed.
        /// </summary>
        public bool HasPayAction { get; private set; }
        /// <summary>
        /// Returns true only when the consume call succeeds and the status becomes Paid. Any
        /// exception is turned into a message with a false result, leaving PayStatus as it was.
        /// </summary>
        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            string msg = string.Empty;
            bool result = false;
            try
            {
                // Without a prepared bill no service call is made, the result stays false and only
                // the message is reported.
                if(MaiDanInfo == null)
                {
                    msg = "买单信息为空，无法完成支付！".Localize();
                }
                else
                {
                    WriteInfo("Pay", "Call", string.Empty);
                    // Marked before the call so that a Cancel after a failed or thrown call still
                    // treats the code as possibly consumed.
                    this.HasPayAction = true;

                    // The request ties the consume to the prepared bill through localOrderNo and
                    // _useUid. usedByTicketUid falls back to 0 when the current context is not a
                    // PaymentCaculateContext, and the discount list carries one entry per coupon
                    // of the bill.
                    result = _thirdCouponServices.ConsumeMeiTuanMaiDan(new ConsumeMeiTuanMaiDanRequestModel()
                    {
                        useUid = _useUid,
                        localOrderNo = MaiDanInfo.LocalOrderNo,
                        code = this.ScanCode,
                        usedByTicketUid = (CurrentContext as PaymentCaculateContext)?.OrderUId ?? 0L,
                        disCountInfoList = BuildConsumeDisCountInfoList()
                    }, out msg);
                    PayStatus = result ? PayStatus.Paid : PayStatus.Error;
                    result = PayStatus == PayStatus.Paid;
                }
            }
            catch (Exception ex)
            {
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize(), this.PaymentName) + ex.Message;
            }
            // The callback is invoked only when there is a message, so a success that returns an
            // empty message produces no progress step.
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                var result2 = new ProgressStep
                {
                    IsSuccess = result,
                    Message = msg,
                    MessageSource = "DoPayMessage",
                    Sender = this
                };
                checkProgressCallback(result2);
            }


            return result;
        }


        /// <summary>
        /// Before any pay attempt, cancelling is purely local and succeeds with status Canceled.
        /// Afterwards nothing is reversed remotely: the callback gets a localized prompt to check
        /// manually whether the bill code was consumed, the status becomes Error and false is
        /// returned.
        /// </summary>
        public override bool Cancel(Action<ProgressStep> checkProgressCallback)
        {
            if (!this.HasPayAction)
            {
                PayStatus = PayStatus.Canceled;
                WriteInfo("Cancel", "PayStatus.Canceled", string.Empty);
                return true;
            }
            else
            {
                if(checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep
                    {
                        Message = "请手动确认顾客美团APP上买单码是否已核销",
                        MessageSource = "CannelMessage"
                    });
                }
                PayStatus = PayStatus.Error;
                WriteInfo("Cancel", "PayStatus.Error", string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Forwards to Cancel with the same callback and result.
        /// </summary>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            return Cancel(checkProgressCallback);
        }


        /// <summary>
        /// Wraps DoRefund(out string) the same way DoPay is wrapped: an exception becomes a message
        /// with a false result, and the callback fires only when a message exists, tagged
        /// DoRefundMessage.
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
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize(), this.PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                var result2 = new ProgressStep
                {
                    IsSuccess = result,
                    Message = msg,
                    MessageSource = "DoRefundMessage",
                    Sender = this
                };
                checkProgressCallback(result2);
            }
            return result;
        }

        /// <summary>
        /// Refunds by the prepared bill's local order number. When there is no bill or the number
        /// is empty, no service call is made and the refund fails. The status always ends as
        /// Refunded or Error, and each outcome is logged.
        /// </summary>
        public bool DoRefund(out string msg)
        {
            msg = string.Empty;
            bool result = false;
            var localOrderNo = MaiDanInfo?.LocalOrderNo;
            if (!string.IsNullOrEmpty(localOrderNo))
            {
                WriteInfo("Refund", "Call", string.Empty);
                result = _thirdCouponServices.RefundMeiTuanMaiDan(localOrderNo, out msg);
            }
            else
            {
                WriteInfo("Refund", "localOrderNo is null", string.Empty);
            }

            this.PayStatus = result ? PayStatus.Refunded : PayStatus.Error;
            WriteInfo("Refund", result ? "PayStatus.Refunded" : "PayStatus.Error", string.Empty);
            return result;
        }
        /// <summary>
        /// Returns the status to Normal and clears HasPayAction so a later Cancel is local again;
        /// the prepared bill, scan code and id are kept.
        /// </summary>
        public override void ResetPayStatus()
        {
            this.PayStatus = PayStatus.Normal;
            this.HasPayAction = false;
        }

        /// <summary>
        /// Builds a single discount entry for the whole bill, with the amount
        /// FinalPayAmountNoDiscounts minus FinalPayAmountActualReceive and covering every product
        /// in the current context; the result is empty when no bill is prepared.
        /// </summary>
        private List<TicketPaymentDiscount> GetMaiDanBalancePaymentDiscounts()
        {
            var result = new List<TicketPaymentDiscount>();
            if (MaiDanInfo != null)
            {
                var paymentDiscountProducts = BuildPaymentDiscountProducts();
                result.Add(new TicketPaymentDiscount
                {
                    discountAmount = MaiDanInfo.FinalPayAmountNoDiscounts - MaiDanInfo.FinalPayAmountActualReceive,
                    type = "goods",
                    discountType = "MEITUANMAIDAN_DISCOUNT",
                    discountTimes = 1,
                    Products = paymentDiscountProducts,
                    isOpenIncome = true,
                    couponBusiAmount = MaiDanInfo.FinalPayAmountNoDiscounts
                });
            }
            return result;
        }

        /// <summary>
        /// Builds one discount entry per coupon, with the amount being face value minus real
        /// income; for example, 45 and 30 give 15, with couponBusiAmount keeping 45. The result is
        /// empty when there is no bill or no coupon list.
        /// </summary>
        private List<TicketPaymentDiscount> GetMaiDanCouponPaymentDiscounts(IEnumerable<MeiTuanMaiDanCouponItemInfoEx> couponItemInfos)
        {
            var result = new List<TicketPaymentDiscount>();
            if (MaiDanInfo != null && couponItemInfos != null)
            {
                foreach (var couponItemInfo in couponItemInfos)
                {
                    result.Add(new TicketPaymentDiscount
                    {
                        discountAmount = couponItemInfo.CouponAmount - couponItemInfo.RealIncome,
                        type = "goods",
                        discountType = "STANDARD_MEI_TUAN_TAUN_GOU_COUPON",
                        discountCode = "1100",
                        discountName = couponItemInfo.Name,
                        discountTimes = 1,
                        Products = BuildPaymentDiscountProducts(couponItemInfo),
                        isOpenIncome = true,
                        couponBusiAmount = couponItemInfo.CouponAmount,
                        isCoupon = true
                    });
                }
            }
            return result;
        }


        /// <summary>
        /// 构建原始payment商品列表
        /// </summary>
        /// <returns></returns>
        private List<PaymentDiscountProduct> BuildPaymentDiscountProducts(MeiTuanMaiDanCouponItemInfoEx couponItemInfo = null)
        {
            var result = new List<PaymentDiscountProduct>();
            var prodcuts = couponItemInfo == null ? CurrentContext?.ProductsForPaymentPlatform : GetApplicablePaymentProducts(couponItemInfo);
            if (prodcuts != null)
            {
                foreach (var paymentProduct in prodcuts)
                {
                    result.Add(new PaymentDiscountProduct
                    {
                        barcode = paymentProduct.barcode,
                        promotionComboGroupBatchUid = paymentProduct.promotionComboGroupBatchUid,
                        promotionComboGroupUId = paymentProduct.promotionComboGroupUId,
                        quantity = paymentProduct.quantity
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// 构建核销时优惠详情列表
        /// </summary>
        /// <returns></returns>
        private List<MeiTuanMaiDanDisCountInfo> BuildConsumeDisCountInfoList()
        {
            var result = new List<MeiTuanMaiDanDisCountInfo>();


            foreach (var couponItemInfo in MaiDanInfo?.MeiTuanMaiDanCouponItemInfos ?? new List<MeiTuanMaiDanCouponItemInfoEx>())
            {
                result.Add(new MeiTuanMaiDanDisCountInfo
                {
                    thirdCouponOrderId = couponItemInfo.OrderId,
                    code = couponItemInfo.Code,
                    discountInfoList = BuildConsumeProductDiscountInfos1(couponItemInfo)
                });
            }
            return result;
        }
        /// <summary>
        /// 构建商品优惠详情
        /// </summary>
        /// <returns></returns>
        private List<MeiTuanMaiDanProductDiscountInfo> BuildConsumeProductDiscountInfos1(MeiTuanMaiDanCouponItemInfoEx couponItemInfo)
        {
            var currentProducts = GetApplicablePaymentProducts(couponItemInfo)
                .Select(o => new { Product = o, PromotedAmount = GetPromotionCalculatedPaymentProductAmount(o) })
                .Where(o => o.PromotedAmount > 0M)
                .ToList();
            var result = new List<MeiTuanMaiDanProductDiscountInfo>();
            if (!currentProducts.Any())
            {
                // With no product left to carry an amount, the coupon is sent with an empty split.
                return result;
            }

            var totalPromotedAmount = currentProducts.Sum(o => o.PromotedAmount);
            // The face value is clamped at 0, and the cost is face value minus real income, also
            // clamped at 0. For example, face value 45 with real income 30 gives a cost of 15,
            // while real income above face value gives a cost of 0.
            var totalDiscountAmount = Math.Max(couponItemInfo.CouponAmount, 0M);
            var totalCostAmount = Math.Max(couponItemInfo.CouponAmount - couponItemInfo.RealIncome, 0M);
            var allocatedDiscountAmount = 0M;
            var allocatedCostAmount = 0M;

            for (var i = 0; i < currentProducts.Count; i++)
            {
                var currentProduct = currentProducts[i];
                var isLast = i == currentProducts.Count - 1;
                // For products of 10 and 20 with a total of 45, the first gets 45*10/30 = 15.00
                // and the last gets 45-15 = 30.
                var itemDiscountAmount = isLast
                    ? totalDiscountAmount - allocatedDiscountAmount
                    : Math.Round(totalDiscountAmount * currentProduct.PromotedAmount / totalPromotedAmount, 2, MidpointRounding.AwayFromZero);
                var itemCostAmount = isLast
                    ? totalCostAmount - allocatedCostAmount
                    : Math.Round(totalCostAmount * currentProduct.PromotedAmount / totalPromotedAmount, 2, MidpointRounding.AwayFromZero);

                // totalPrice carries the product's share of the face value and discountAmount its
                // share of the cost. The combo batch uid is parsed to a long, becoming 0 when it
                // is not numeric.
                result.Add(new MeiTuanMaiDanProductDiscountInfo
                {
                    businessUid = currentProduct.Product.uid,
                    productUid = currentProduct.Product.productUid,
                    quantity = currentProduct.Product.quantity,
                    totalPrice = itemDiscountAmount,
                    discountAmount = itemCostAmount,
                    promotionComboGroupBatchUid = ParseLong(currentProduct.Product.promotionComboGroupBatchUid),
                    promotionComboGroupUid = currentProduct.Product.promotionComboGroupUId
                });
                allocatedDiscountAmount += itemDiscountAmount;
                allocatedCostAmount += itemCostAmount;
            }
            return result;
        }
        /// <summary>
        /// 构建商品优惠详情
        /// </summary>
        /// <returns></returns>
        private IEnumerable<MeiTuanMaiDanProductDiscountInfo> BuildConsumeProductDiscountInfos(MeiTuanMaiDanCouponItemInfoEx couponItemInfo)
        {
            var shoppingcartContext = (CurrentContext as IShoppingcartContext);
            var paymentProductProvicer = shoppingcartContext.PaymentProductProvider;
            return paymentProductProvicer?.GetMeiTuanMaiDanDiscountDetails(couponItemInfo.ProjectId);
        }

        /// <summary>
        /// Returns a new list holding the current context's payment products, or an empty list when
        /// there is no context or no products; the result does not depend on the coupon passed.
        /// </summary>
        private List<PaymentProduct> GetApplicablePaymentProducts(MeiTuanMaiDanCouponItemInfoEx couponItemInfo)
        {
            return CurrentContext?.ProductsForPaymentPlatform?.ToList() ?? new List<PaymentProduct>();
        }

        /// <summary>
        /// The first positive value wins, in this order: shouldReceivedMoney, then
        /// subtotalWithAttributes, then subtotal. Otherwise amount is returned as is, so a zero or
        /// negative amount is then filtered out by the split; a null product gives 0.
        /// </summary>
        private decimal GetPromotionCalculatedPaymentProductAmount(PaymentProduct paymentProduct)
        {
            if (paymentProduct == null)
            {
                return 0M;
            }
            if (paymentProduct.shouldReceivedMoney > 0)
            {
                return paymentProduct.shouldReceivedMoney;
            }
            if (paymentProduct.subtotalWithAttributes > 0)
            {
                return paymentProduct.subtotalWithAttributes;
            }
            if (paymentProduct.subtotal > 0)
            {
                return paymentProduct.subtotal;
            }
            return paymentProduct.amount;
        }

        /// <summary>
        /// Returns 0 for a null, empty or non-numeric value, since a failed TryParse leaves 0.
        /// </summary>
        private long ParseLong(string value)
        {
            long result = 0;
            long.TryParse(value, out result);
            return result;
        }

        /// <summary>
        /// Manual completion is not supported by this payment and always reports failure.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            return false;
        }

        #region 记录日志

        /// <summary>
        /// Prefixes every log entry with this payment's class name as its source.
        /// </summary>
        private void WriteInfo(string method, string description, string message)
        {
            WriteInfo("MeiTuanMaiDanPayment", method, description, message);
        }
        #endregion


        #region ICaculatable
        /// <summary>
        /// Stores the context as CurrentContext, which the later building steps read. In full-check
        /// mode the requested amount is the payable amount minus what is already paid, otherwise it
        /// is the request amount; it must equal the bill's total exactly. For example, payable 100
        /// with 40 paid leaves 60, which passes only for a bill of 60. With no bill, PayAmount is 0
        /// and only a zero request passes.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            CurrentContext = context;
            // Absolute values are used, so amounts are compared by magnitude regardless of sign.
            decimal orderPayableAmount = Math.Abs(context.PayableAmount);
            decimal orderFinishedReceivedAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            decimal requestReceivedAmount = Math.Abs(context.RequestPayAmount);
            decimal requestPayAmount = context.FullCheck ? orderPayableAmount - orderFinishedReceivedAmount : requestReceivedAmount;

            this.PayAmount = MaiDanInfo?.TotalAmount ?? 0;
            this.BookAmount = PayAmount;
            if (requestPayAmount != PayAmount)
            {
                msg = "请求支付的金额与买单的金额不一致，请检查！".Localize();
                return false;
            }
            return true;
        }

        public override void OnPreparePaymentProcess()
        {
            base.OnPreparePaymentProcess();
            // The business amount is the bill's pay price, which can differ from TotalAmount, the
            // amount Caculate checks.
            BusiPayAmount = MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0M;
        }

        /// <summary>
        /// The first record is the bill itself, with every amount set to the pay price and the
        /// local order number attached. The bill's coupons then become one extra payment record
        /// whose discount details are the per-coupon entries.
        /// </summary>
        public override IEnumerable<TicketPayment> BuildTicketPayments()
        {
            var result = new List<TicketPayment>();
            var payAmount = MaiDanInfo?.FinalPayAmountNoDiscounts ?? 0M;
            BusiPayAmount = payAmount;
            var payment = new TicketPayment
            {
                UId = this.TicketPaymentId,
                Amount = payAmount,
                PaymentDiscountAmount = GetPaymentTotalDiscountAmount(),
                PayMethod = this.PaymentStringId,
                PayMethodCode = PAYCODE,
                PayMethodName = this.PaymentName,
                TicketUId = this.CurrentContext?.OrderUId ?? this.RefundContext?.OrderUId ?? 0L,
                ReceivedAmount = payAmount,
                BusiAmount = payAmount,
                BusiReceivedAmount = payAmount,
                localOrderNo = MaiDanInfo?.LocalOrderNo ?? string.Empty
            };
            // The discount amount is reset to the sum of the record's discount details, or to 0
            // when it has none.
            payment.PaymentDiscountAmount = payment.discountDetails?.Sum(o => o.discountAmount) ?? 0M;
            result.Add(payment);

            /*美团内部优惠券，虚拟成优惠券收款方式*/
            var paymentServices = new PaymentServices();
            var payments = paymentServices.GetPayments(PaymentEntrance.TieCountLunchbox, false, false);
            var defaultCoupounPayCode = -201;
            // The grouping key is the constant -201, so all coupons fall into one group and no
            // extra record is made when the bill has no coupons. The configured payment with that
            // code is looked up among the payments for this entrance.
            foreach (var group in (MaiDanInfo?.MeiTuanMaiDanCouponItemInfos ?? new List<MeiTuanMaiDanCouponItemInfoEx>()).GroupBy(o => defaultCoupounPayCode).ToList())
            {
                var cuppoonPayment = payments.FirstOrDefault(o => o.GetPaymentCode() == group.Key);
                // When no configured payment exists, a common-coupon RecordPayment with code -5000
                // is created, named after the first coupon or a localized default.
                if (cuppoonPayment == null)
                    cuppoonPayment = new RecordPayment(-5000, group.FirstOrDefault()?.Name ?? "优惠券", "-5000")
                    {
                        PayMethodType = PayMethodType.CommonCoupon
                    };
                // A fresh ticket payment id keeps the coupon record separate from the main one.
                // Its amount is the coupons' total face value, and it shares this payment's
                // context so its own BuildTicketPayments can read the order.
                cuppoonPayment.InitTicketPaymentId();
                var recordPayment = (RecordPayment)cuppoonPayment;
                recordPayment.PayAmount = group.Sum(o => o.CouponAmount);
                recordPayment.CurrentContext = this.CurrentContext;
                var payment2 = recordPayment.BuildTicketPayments().FirstOrDefault();
                if (payment2 != null)
                {
                    // The per-coupon entries replace the record's discount details; for example,
                    // coupons of 45/30 and 20/20 give a discount amount of 15.
                    var paymentDiscounts = GetMaiDanCouponPaymentDiscounts(group);
                    payment2.discountDetails = paymentDiscounts;
                    payment2.PaymentDiscountAmount = paymentDiscounts?.Sum(o => o.discountAmount) ?? 0M;

                    result.Add(payment2);
                }
            }
            return result;
        }

        public override bool AllowAutoCalculate => false;

        /// <summary>
        /// Always the prepared bill's total, whatever the context asks; 0 when no bill is prepared.
        /// </summary>
        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            return MaiDanInfo?.TotalAmount ?? 0M;
        }
        #endregion

        /// <summary>
        /// 买单信息
        /// </summary>
        public MeiTuanMaiDanInfo MaiDanInfo { get; private set; }

        /// <summary>
        /// 可用优惠券信息
        /// </summary>
        public class MeiTuanMaiDanCouponItemInfoEx
        {
            /// <summary>
            /// A null item yields empty strings and zero amounts; UserShouldPayAmount always equals
            /// CouponAmount.
            /// </summary>
            public MeiTuanMaiDanCouponItemInfoEx(MeiTuanMaiDanCouponItemInfo item)
            {
                Code = item?.code ?? string.Empty;
                Name = item?.couponName ?? string.Empty;
                CouponAmount = item?.originalPrice ?? 0M;
                RealIncome = item?.realIncome ?? 0M;
                UserShouldPayAmount = CouponAmount;
                OrderId = item?.orderId ?? string.Empty;
                ProjectId = item?.projectId ?? string.Empty;
                IncomeType = item?.incomeType ?? string.Empty;
            }
            /// <summary>
            /// 名称
            /// </summary>
            public string Name { get; }
            /// <summary>
            /// use code
            /// </summary>
            public string Code { get; }
            /// <summary>
            /// 优惠价值(散场原价,如：45)
            /// </summary>
            public decimal CouponAmount { get; }
            /// <summary>
            /// 实收（如：30）
            /// </summary>
            public decimal RealIncome { get; }
            /// <summary>
            /// 本单分摊价格（如：45）
            /// </summary>
            public decimal UserShouldPayAmount { get; }

            /// <summary>
            /// 商户核销时的商户流水号，core:center<->third
            /// </summary>
            public string OrderId { get; }
            /// <summary>
            /// 可用优惠项目id
            /// </summary>
            public string ProjectId { get; }

            /// <summary>
            /// 收入类型COST/INCOME （二开优惠收入-计算）
            /// </summary>
            public string IncomeType { get; }
        }

        /// <summary>
        /// 美团买单信息
        /// </summary>
        public class MeiTuanMaiDanInfo
        {
            /// <summary>
            /// The response is kept and every amount property reads through it, so a null response
            /// gives zeros and empty strings.
            /// </summary>
            PrepareMeiTuanMaiDanResponseModel _responseModel;
            public MeiTuanMaiDanInfo(PrepareMeiTuanMaiDanResponseModel responseModel)
            {
                _responseModel = responseModel;
                // The coupon list is built once here, and a null response or list yields an empty
                // one.
                MeiTuanMaiDanCouponItemInfos = (responseModel?.maiDanCouponItemInfoList ?? new List<MeiTuanMaiDanCouponItemInfo>()).Select(o => new MeiTuanMaiDanCouponItemInfoEx(o)).ToList();
            }
            /// <summary>
            /// 买单流水总价
            /// </summary>
            public decimal TotalAmount => _responseModel?.totalOriginalPrice ?? 0M;
            /// <summary>
            /// 本地买单编码
            /// </summary>
            public string LocalOrderNo => _responseModel?.localOrderNo ?? string.Empty;
            /// <summary>
            /// 未经优惠的最终支付金额
            /// </summary>
            public decimal FinalPayAmountNoDiscounts => _responseModel?.maitonPayPrice ?? 0;
            /// <summary>
            /// 实收（订单金额=承担总价）
            /// </summary>
            public decimal FinalPayAmountActualReceive => _responseModel?.maitonPayPrice ?? 0;
            /// <summary>
            /// 可用优惠券信息
            /// </summary>
            public IEnumerable<MeiTuanMaiDanCouponItemInfoEx> MeiTuanMaiDanCouponItemInfos { get; private set; }

            /// <summary>
            /// 获取指定项目的商品分摊信息
            /// </summary>
            /// <param name="projectId"></param>
            /// <returns></returns>
            public MeiTuanMaiDanAssignInfo GetAssignInfo(string projectId)
            {
                // Returns the assignment of the first entry whose projectId matches, or null when
                // the response, its list or a match is missing.
                return _responseModel?.assignInfoList?.FirstOrDefault(o => o.projectId == projectId)?.assignInfo;
            }

            public List<cn.dalrerio.peltalin.checkout.vo.ThirdDiscountRule> BuildThirdDiscountRules()
            {
                // The result is an empty list unless the response has both coupons and assignment
                // entries; otherwise it is a single rule covering all of them.
                var couponItems = _responseModel?.maiDanCouponItemInfoList ?? new List<MeiTuanMaiDanCouponItemInfo>();
                var assignItems = _responseModel?.assignInfoList ?? new List<MeiTuanMaiDanAssignInfoItem>();
                if (!couponItems.Any() || !assignItems.Any())
                {
                    return new List<cn.dalrerio.peltalin.checkout.vo.ThirdDiscountRule>();
                }

                return new List<cn.dalrerio.peltalin.checkout.vo.ThirdDiscountRule>
                {
                    new cn.dalrerio.peltalin.checkout.vo.ThirdDiscountRule
                    {
                        discountType = "MEI_TUAN_MAI_DAN",
                        discountCode = _responseModel.discountCode,
                        localOrderNo = LocalOrderNo,
                        couponGroupName = "美团买单",
                        maiDanCouponItemInfoList = couponItems.Select(o => new cn.dalrerio.peltalin.checkout.vo.ThirdDiscountCoupon
                        {
                            originalPrice = o?.originalPrice ?? 0,
                            couponBuyPrice = o?.couponBuyPrice ?? 0,
                            realIncome = o?.realIncome ?? 0,
                            code = o?.code ?? string.Empty,
                            projectId = o?.projectId ?? string.Empty
                        }).ToList(),
                        assignInfoList = assignItems.Select(o => BuildThirdDiscountRuleItem(o)).ToList()
                    }
                };
            }

            /// <summary>
            /// Maps one assignment entry with null-safe defaults. Combo and category entries
            /// without an id are dropped, and the exclude lists keep only non-empty barcodes and
            /// category uids that are present.
            /// </summary>
            private cn.dalrerio.peltalin.checkout.vo.ThirdDiscountRuleItem BuildThirdDiscountRuleItem(MeiTuanMaiDanAssignInfoItem item)
            {
                var assignInfo = item?.assignInfo;
                return new cn.dalrerio.peltalin.checkout.vo.ThirdDiscountRuleItem
                {
                    projectId = item?.projectId ?? string.Empty,
                    productAssignRuleType = assignInfo?.productAssignRuleType ?? string.Empty,
                    projectType = assignInfo?.projectType ?? string.Empty,
                    normalAssignProductDetailList = (assignInfo?.normalAssignProductDetailList ?? new List<MeiTuanMaiDanNormalAssignProductDetail>()).Select(o => new cn.dalrerio.peltalin.checkout.vo.NormalAssignProductDetail
                    {
                        barcode = o?.barcode ?? string.Empty,
                        quantity = o?.quantity
                    }).ToList(),
                    comboAssignProductDetailList = (assignInfo?.comboAssignProductDetailList ?? new List<MeiTuanMaiDanComboAssignProductDetail>()).Where(o => o != null && o.comboGroupUid.HasValue).Select(o => new cn.dalrerio.peltalin.checkout.vo.ComboAssignProductDetail
                    {
                        comboGroupUid = o.comboGroupUid.Value,
                        quantity = o.quantity
                    }).ToList(),
                    categoryAssignDetailList = (assignInfo?.categoryAssignDetailList ?? new List<MeiTuanMaiDanCategoryAssignDetail>()).Where(o => o != null && o.categoryUid.HasValue).Select(o => new cn.dalrerio.peltalin.checkout.vo.CategoryAssignDetail
                    {
                        categoryUid = o.categoryUid.Value,
                        quantity = o.quantity
                    }).ToList(),
                    excludeNormalProductDetailList = (assignInfo?.excludeNormalProductDetailList ?? new List<MeiTuanMaiDanExcludeNormalProductDetail>())
                        .Select(o => o?.barcode).Where(o => !string.IsNullOrEmpty(o)).ToList(),
                    excludeCategoryDetailList = (assignInfo?.excludeCategoryDetailList ?? new List<MeiTuanMaiDanExcludeCategoryDetail>())
                        .Where(o => o != null && o.categoryUid.HasValue).Select(o => o.categoryUid.Value).ToList()
                };
            }
        }
    }
}
