/*
 * Pays part of an order with third-party coupons through a remote coupon service, covering lookup,
 * pre-check, redemption, cancellation and the ticket records that follow. A scanned code is looked
 * up with Prepare into lastCouponItem. SetUsedCoupons turns coupons into UsedCoupons and prices
 * them through ValiateCoupon's BeforeConsume call, Caculate copies the resulting _couponsAmount
 * into PayAmount, and DoPay redeems them with Consume. The fast path (FastPrepare, then
 * FastConsumePrepared) runs the same steps ahead of time and sets IsFastConsumePaid, which makes
 * DoPay, ValiateCoupon and Cannel skip or change their remote calls. PaymentId is regenerated on
 * every SetUsedCoupons and is the key sent by BeforeConsume, Consume and Cancel, while
 * GetPaymentDiscounts must run before BuildTicketPayment for cash-coupon lines to reach tickets.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using Newtonsoft.Json;
using PeltaLin.Persistence;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.PaymentModule.Implementations
{
    public class CommonCouponPaymentV2 : RecordPayment, ICustomerCouponService, ICouponUserFastConsume
    {
        /// <summary>
        /// Upper bound for pageSize in TryListCouponByCustomer; larger requests are clamped down to
        /// it.
        /// </summary>
        const int ListCouponByCustomerMaxPageSize = 20;
        /// <summary>
        /// Regenerated by OnPreparePaymentProcess at the start of each payment process.
        /// </summary>
        long _payBatchUid = UIdGenerator.CreateNew();
        /// <summary>
        /// Rounded coupon total from the last SetUsedCoupons. Caculate, GetActualPayAmount and
        /// GetWipeZeroExcludeAmount read it as this payment's amount.
        /// </summary>
        decimal _couponsAmount = 0;
        /// <summary>
        /// Written by both the BeforeConsume pre-check and the real Consume call, so it holds
        /// whichever remote response came last. GetPaymentDiscounts, CheckAmountIsOverflow and
        /// BuildTicketPayment read it.
        /// </summary>
        ThirdPartyCouponConsumeV2ResponseModel _thirdPartyCouponConsumeV2ResponseModel = null;
        ThirdPartyCouponPrepareV2ResponseModel _thirdPartyCouponPrepareV2ResponseModel = null;
        /// <summary>
        /// Set only after a successful Prepare in QueryCoupon or a successful Consume; it stays
        /// null until one of them succeeds.
        /// </summary>
        private IEnumerable<ThirdPartyCouponProductInfoV2> _lastRequestProductInfoList = null;//用于记录上次请求的商品信息，用于实时判断价格变化
        /// <summary>
        /// Filled only by GetPaymentDiscounts and attached to every ticket payment by the private
        /// BuildTicketPayment, so it is null if discounts were never built.
        /// </summary>
        List<TicketAddRequestModel.TicketCashCouponPayItem> _ticketCashCouponPayItems = null;
        /// <summary>
        /// Set just before the remote Consume in DoPay and cleared in OnPreparePaymentProcess.
        /// Cannel reads it to decide whether a remote cancel is needed.
        /// </summary>
        bool _hasPayAction = false;

        /// <summary>
        /// Pages through a member's coupons on the platform and maps them to local coupons. Returns
        /// false with msg on a blank tag, a failed service call or a null result; customer stays
        /// null and coupons empty in those cases.
        /// </summary>
        public bool TryListCouponByCustomer(string customerUniqueTag,int curPage,out Customer customer, out List<CommonCoupon> coupons, out bool hasMore, out string msg, int pageSize = ListCouponByCustomerMaxPageSize)
        {
            customer = null;
            coupons = new List<CommonCoupon>();
            hasMore = false;
            msg = string.Empty;

            if (string.IsNullOrWhiteSpace(customerUniqueTag))
            {
                msg = "会员唯一标识不能为空。".Localize();
                return false;
            }

            // Clamps paging before the call. For example, curPage 0 becomes 1, pageSize 50 becomes
            // 20, and pageSize 0 becomes 1.
            curPage = Math.Max(1, curPage);
            pageSize = Math.Max(1, Math.Min(ListCouponByCustomerMaxPageSize, pageSize));

            var svc = InstanceFactory.Current.GetInstance<IThirdCouponServices>();
            var request = new ListCouponByCustomerRequest()
            {
                payMethodCode = this.GetPaymentCode().ToString(),
                customerUniqueTag = customerUniqueTag,
                curPage = curPage,
                pageSize = pageSize
            };
            ListCouponByCustomerDTO data = null;
            
            // On failure the service's own message is returned unchanged in msg.
            if (!svc.ListCouponByCustomer(request, out data, out msg))
            {
                return false;
            }
            if (data == null)
            {
                msg = "会员券分页查询结果为空。".Localize();
                return false;
            }
            // hasMore is copied even when the result carries no customer or coupons.
            hasMore = data.hasMore;

            if (data.customerInfo != null)
            {
                customer = BuildCustomer(data.customerInfo);
            }
            if (data.couponDetailList != null && data.couponDetailList.Any())
            {
                // Null entries in the list are dropped, not mapped.
                coupons.AddRange(data.couponDetailList
                    .Where(item => item != null)
                    .Select(BuildCommonCoupon));
            }

            return true;
        }
        /// <summary>
        /// Builds a Customer with id 0 from the platform's member info. A missing balance and a
        /// missing or unparsable points string both fall back to 0.
        /// </summary>
        private Customer BuildCustomer(ListCouponByCustomerDTO.CustomerInfo customerInfo)
        {
            var name = customerInfo.GetName();
            var customerNumber = customerInfo.GetCustomerNumber();
            var balance = customerInfo.GetBalance() ?? 0m;
            var points = GetNullableDecimal(customerInfo.GetPoints()) ?? 0m;

            return new Customer(0, name, customerNumber, points, balance)
            {
                Tel = customerInfo.GetPhoneNumber()
            };
        }
        /// <summary>
        /// Maps one listed coupon to a single-quantity CommonCoupon. The type string is parsed with
        /// GetInt, so an unparsable type becomes 0. Min and max consume are fixed at 1, and the one
        /// detail entry repeats the coupon's own code.
        /// </summary>
        private CommonCoupon BuildCommonCoupon(ListCouponByCustomerDTO.CouponDetail couponDetail)
        {
            int couponTypeValue = GetInt(couponDetail.couponType);

            var item = new CommonCouponItem
            {
                couponCode = couponDetail.couponCode,
                couponName = couponDetail.couponName,
                couponType = couponTypeValue,
                couponEndTime = couponDetail.endTime,
                couponOrderNo = couponDetail.orderNo,
                minConsume = 1,
                maxConsume = 1,
                originalPrice = couponDetail.salePrice,
                dealValue = couponDetail.couponCanUseAmount,
                bookAmount = couponDetail.salePrice,
                totalAmount = couponDetail.couponCanUseAmount,
                canUse = couponDetail.canUse,
                unavailableReason = couponDetail.unavailableReason,
                couponDetailList = new List<CouponDetail>
                {
                    new CouponDetail
                    {
                        couponCode = couponDetail.couponCode
                    }
                }
            };

            return new CommonCoupon
            {
                CouponCode = couponDetail.couponCode,
                PaymethodCode = this.GetPaymentCode(),
                CouponType = couponTypeValue,
                Quantity = 1,
                CouponOrderNo = couponDetail.orderNo,
                CommonCouponItem = item
            };
        }

        /// <summary>
        /// Parses an int, returning 0 for null, blank or non-numeric text. For example, "3" gives 3
        /// and "abc" gives 0.
        /// </summary>
        private int GetInt(string value)
        {
            if (!int.TryParse(value, out var result))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Parses a decimal, or returns null for blank or unparsable text. For example, "12.5"
        /// gives 12.5 and "x" gives null. Parsing uses the current culture.
        /// </summary>
        private decimal? GetNullableDecimal(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (!decimal.TryParse(value, out var result))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Set by FastConsumePrepared and InitByPaid. When true, DoPay marks Paid without a remote
        /// call, ValiateCoupon sums the local items, and Cannel always sends a remote cancel.
        /// </summary>
        public bool IsFastConsumePaid { get; private set; }
        /// <summary>
        /// Follows PaymentId, so it changes whenever SetUsedCoupons runs again.
        /// </summary>
        public long FastConsumeIdentity => this.PaymentId;
        /// <summary>
        /// Returns false with the message when SetUsedCoupons fails. FastPrepare also treats an
        /// empty UsedCoupons afterwards as a failure.
        /// </summary>
        private bool SetCommonCoupon(IEnumerable<CommonCouponItem> coupons, int qty, out string msg)
        {
            // Wraps each item in a CommonCoupon that carries the same qty and this payment's code.
            // SetUsedCoupons then replaces UsedCoupons, issues a new PaymentId and runs the
            // pre-check. The coupon total it computes is kept in _couponsAmount and not returned
            // here.
            msg = string.Empty;
            //多张券直接使用同一个批次券核销
            var commonCoupons = coupons.Select(o => new CommonCoupon
            {
                CommonCouponItem = o,
                CouponCode = o.couponCode,
                CouponOrderNo = o.couponOrderNo,
                CouponType = o.couponType,
                DealValue = o.dealValue,
                PaymethodCode = paymentCode,
                Quantity = qty,
                LocalOrderNo = o.LocalOrderNo
            }).ToList();
            if (!SetUsedCoupons(commonCoupons, out decimal couponsAmount, out msg))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the whole fast path in one call: FastPrepare looks up and pre-checks the code, then
        /// FastConsumePrepared redeems it. Any failure stops at that step with its msg.
        /// </summary>
        public bool FastConsume(PaymentEntrance entrance, PaymentCaculateContext context, string code, int qty, ref ThirdCouponInfo thirdCouponInfo, out string msg)
        {
            // The view model is discarded; only whatever its constructor does with entrance and
            // context takes effect.
            _ = new PaymentPageViewModel(entrance, context);

            if (!FastPrepare(context, code, qty, ref thirdCouponInfo, out msg))
            {
                return false;
            }

            return FastConsumePrepared(context, out msg);
        }

        #region 快捷支付逻辑

        /// <summary>
        /// 快速核销前的准备逻辑
        /// </summary>
        /// <param name="context"></param>
        /// <param name="code"></param>
        /// <param name="qty"></param>
        /// <param name="thirdCouponInfo"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool FastPrepare(PaymentCaculateContext context, string code, int qty, ref ThirdCouponInfo thirdCouponInfo, out string msg)
        {
            // The context is stored first because QueryCoupon and ValiateCoupon read
            // CurrentContext for the order number and products.
            CurrentContext = context;
            if (!SetScanCode(code, out msg))
            {
                return false;
            }

            // The single item passed here is the object that Prepare just built. ValiateCoupon
            // later updates that same object in place with the pre-check figures.
            if (!SetCommonCoupon(new[] { this.lastCouponItem }, qty, out msg))
            {
                return false;
            }

            var commonCoupons = this.UsedCoupons;
            if (commonCoupons == null || commonCoupons.Count == 0)
            {
                msg = "未能查到券！".Localize();
                return false;
            }

            // Every coupon in this batch gets one local order number derived from the PaymentId
            // that SetUsedCoupons just issued. For example, PaymentId 123 gives "v2_123". This
            // replaces the order number taken from the pre-check response.
            var localOrderNo = "v2_" + PaymentId;
            foreach (var commonCoupon in commonCoupons)
            {
                //设置当前订单自动生成唯一编号
                commonCoupon.LocalOrderNo = localOrderNo;
                if (commonCoupon.CommonCouponItem != null)
                {
                    commonCoupon.CommonCouponItem.LocalOrderNo = localOrderNo;
                }
            }
            // This is the same object held by the used coupon, so the caller sees the pre-check
            // amounts and the local order number set above.
            thirdCouponInfo.CommonCouponItem = this.GetLastQueryCouponItem();

            // Adds the coupons to the calculation context; a refusal leaves its reason in msg.
            if (!context.AppendThirdCoupons(commonCoupons, ref msg))
            {
                return false;
            }

            return true;
        }

        /// <summary>FastConsume和FastPrepare同理,提供两阶段支付钩子</summary>
        public bool FastConsumePrepared(PaymentCaculateContext context, out string msg)
        {
            // Setting RequestPayAmount to the coupon total makes Caculate's non-full-check
            // comparison succeed. For example, a total of 30 sets both RequestPayAmount and
            // PayAmount to 30.
            context.RequestPayAmount = _couponsAmount;
            if (!this.Caculate(context, out msg))
            {
                return false;
            }

            var usedCoupons = this.UsedCoupons;
            // Redemption happens here, before DoPay. After success, DoPay only marks the status.
            if (!Consume(usedCoupons, out msg))
            {
                return false;
            }
            // The last redeemed item becomes lastCouponItem, so GetLastQueryCouponItem returns the
            // redeemed figures.
            var lastOne = usedCoupons.LastOrDefault()?.CommonCouponItem;
            if (lastOne != null)
            {
                this.lastCouponItem = lastOne;
            }
            this.IsFastConsumePaid = true;
            return true;
        }
        /// <summary>
        /// Does the amount step of FastConsumePrepared without redeeming anything or setting
        /// IsFastConsumePaid.
        /// </summary>
        public bool PrepareFastConsumePayment(PaymentCaculateContext context, out string msg)
        {
            context.RequestPayAmount = _couponsAmount;
            return this.Caculate(context, out msg);
        }
        /// <summary>
        /// Marks the payment as already redeemed without any remote call, so later DoPay,
        /// ValiateCoupon and Cannel take their fast-paid branches.
        /// </summary>
        public void InitByPaid()
        {
            this.IsFastConsumePaid = true;
        }

        #endregion

        #region 仅后端计算的券,如积分券
        public CommonCouponPaymentV2(int payCode, string paymentName, string paymentStringId)
                            : base(payCode, paymentName, paymentStringId)
        {

        }
        /// <summary>
        /// Sent as localOrderUid to BeforeConsume, Consume and Cancel. SetUsedCoupons replaces it
        /// on every call, so a cancel reaches only the latest coupon batch.
        /// </summary>
        public long PaymentId { get; set; }
        
        /// <summary>
        /// 已设置的券列表
        /// </summary>
        public List<CommonCoupon> UsedCoupons { get; private set; }
        
        /// <summary>
        /// 设置券编号等信息
        /// </summary>
        /// <param name="coupons"></param>
        /// <param name="couponsAmount"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SetUsedCoupons(IEnumerable<CommonCoupon> coupons, out decimal couponsAmount, out string msg)
        {
            // Replaces the used coupons and prices them through ValiateCoupon. UsedCoupons is
            // replaced even when validation fails, and _couponsAmount then keeps its previous
            // value, except for empty input, which sets it to 0 first.
            couponsAmount = 0;
            msg = string.Empty;

            // A new id on every call separates this pre-check from any earlier one sent for a
            // previous coupon set.
            this.PaymentId = UIdGenerator.CreateNew();

            if (coupons == null)
            {
                coupons = new List<CommonCoupon>();
            }
            if (!coupons.Any())
            {
                this._couponsAmount = couponsAmount;
            }

            this.UsedCoupons = coupons.ToList();
            decimal overFlowAmount = 0;//溢收金额
            // The overflow amount is computed by ValiateCoupon but not used here.
            if (!ValiateCoupon(out msg, out overFlowAmount, out couponsAmount))
            {
                return false;
            }

            // Rounds to cents away from zero. For example, 12.345 becomes 12.35 and 12.344 becomes
            // 12.34.
            couponsAmount = Math.Round(couponsAmount, 2, MidpointRounding.AwayFromZero);
            this._couponsAmount = couponsAmount;
            return true;
        }


        /// <summary>
        /// Builds one ticket payment per distinct LocalOrderNo among the used coupons. With a
        /// single group, it takes the full PayAmount.
        /// </summary>
        public override IEnumerable<TicketPayment> BuildTicketPayments()
        {
            List<TicketPayment> ticketPayments = new List<TicketPayment>();
            // Coupons redeemed in one batch share one LocalOrderNo, so they collapse into one
            // group.
            var list = UsedCoupons.GroupBy(o => o.LocalOrderNo).ToList();


            decimal payAmount = this.PayAmount;
            decimal leaveAmount = payAmount;
            foreach (var orderNoGroup in list)
            {
                //判断是否为拆分订单
                if (list.Count > 1)
                {
                    // For split orders, each group takes the smaller of its rounded DealValue sum
                    // and what is left of the original PayAmount. For example, with PayAmount 50
                    // and two groups worth 30 each, the first gets 30 and the second gets the
                    // remaining 20.
                    var dealValue = orderNoGroup.Sum(o => o.DealValue);
                    var amount = Math.Round(dealValue, 2, MidpointRounding.AwayFromZero);
                    if (leaveAmount > amount)
                    {
                        // PayAmount is overwritten per group, so after the loop it holds the last
                        // group's share.
                        this.PayAmount = amount;
                    }
                    else
                    {
                        this.PayAmount = leaveAmount;
                    }

                    if (this.PayAmount < 0)
                    {
                        payAmount = 0;
                    }

                    leaveAmount -= this.PayAmount;


                }

                // Every ticket payment here gets the same PaymentId and the same cash-coupon item
                // list.
                ticketPayments.Add(BuildTicketPayment(orderNoGroup.Key, this.PayAmount));
            }

            return ticketPayments;
        }

        /// <summary>
        /// Adds platform discounts and cash-coupon items from the last consume response to the base
        /// discounts. Without a response, its consume info, or a product snapshot, only the base
        /// list is returned and _ticketCashCouponPayItems is left as it was.
        /// </summary>
        public override List<TicketPaymentDiscount> GetPaymentDiscounts()
        {
            var paymentDiscounts = base.GetPaymentDiscounts();
            if (_thirdPartyCouponConsumeV2ResponseModel == null ||
                _thirdPartyCouponConsumeV2ResponseModel.consumeInfo == null ||
                _lastRequestProductInfoList == null)
            {
                return paymentDiscounts;
            }

            List<TicketPaymentDiscount> ticketPaymentDiscounts = new List<TicketPaymentDiscount>();
            decimal discountAmount = 0;
            List<TicketAddRequestModel.TicketCashCouponPayItem> ticketCashCouponPayItems = new List<TicketAddRequestModel.TicketCashCouponPayItem>();//多次核销
            // One entry per consumed coupon. A discount is recorded only when the response carries
            // a DiscountType; cash-coupon lines are recorded either way.
            foreach (var couponInfo in _thirdPartyCouponConsumeV2ResponseModel.consumeInfo)
            {
                //主促销优惠
                if (!string.IsNullOrEmpty(_thirdPartyCouponConsumeV2ResponseModel.DiscountType))
                {
                    var discount = new PaymentDiscount
                    {
                        discountType = this._thirdPartyCouponConsumeV2ResponseModel.DiscountType,
                        discountGroupName = this._thirdPartyCouponConsumeV2ResponseModel.CouponGroupName,
                        discountCode = this._thirdPartyCouponConsumeV2ResponseModel.DiscountCode,
                        type = couponInfo.ProductDiscountType,
                        discountAmount = couponInfo.DiscountAmount,
                        discountName = couponInfo.CouponName,
                        discountTimes = couponInfo.ActualConsumeCodeList.Count,
                        couponBusiAmount = couponInfo.DiscountAmount + couponInfo.BookAmount,
                        DiscountProducts = BuildDiscountInfo(_thirdPartyCouponConsumeV2ResponseModel, couponInfo, _lastRequestProductInfoList)
                    };
                    // Product discounts are spread against the products that CurrentContext sends
                    // to the platform.
                    ticketPaymentDiscounts.AddRange(discount.GetPaymentDiscounts(CurrentContext.ProductsForPaymentPlatform));
                    discountAmount += couponInfo.DiscountAmount;
                }

                // A missing multi-coupon list is treated as empty, so that coupon adds no
                // cash-coupon lines.
                foreach (var item in couponInfo.mulCouponV2ConsumeResponseInfoList??new List<ThirdPartyCouponV2ConsumeResponseInfo>())
                {
                    var ticketCashCouponPayItem = new TicketAddRequestModel.TicketCashCouponPayItem
                    {
                        cashCouponAmount = item.couponCanUseAmount,
                        cashCouponUseAmount = item.couponUseAmount,
                        cashCouponUnUseAmount = item.overflowAmount,
                        cashCouponName = couponInfo.CouponName,
                        cashCouponGroupName = this._thirdPartyCouponConsumeV2ResponseModel.CouponGroupName,
                        cashCouponCode = item.actualConsumeCode,
                        cashCouponCodeSellPrice = item.bookAmount
                    };
                    ticketCashCouponPayItems.Add(ticketCashCouponPayItem);
                }
            }

            // PaymentDiscountAmount is reset to the sum from this response; it becomes 0 when the
            // response has no DiscountType.
            PaymentDiscountAmount = discountAmount;
            paymentDiscounts.AddRange(ticketPaymentDiscounts);
            // Stored for BuildTicketPayment, which copies the list onto each ticket payment.
            _ticketCashCouponPayItems = ticketCashCouponPayItems;
            
            return paymentDiscounts;
        }

        /// <summary>
        /// Builds a ticket payment under the local order number of the last consume or pre-check
        /// response, so it needs that response to be present.
        /// </summary>
        protected override TicketPayment BuildTicketPayment()
        {
            return BuildTicketPayment(this._thirdPartyCouponConsumeV2ResponseModel.LocalOrderNo, this.PayAmount);

        }

        /// <summary>
        /// The PayAmount parameter hides the property of the same name; the argument, not the
        /// property, becomes ReceivedAmount.
        /// </summary>
        private TicketPayment BuildTicketPayment(string localOrderNo, decimal PayAmount)
        {
            var ticketPayment = base.BuildTicketPayment();
            ticketPayment.ticketCashCouponPayItems = _ticketCashCouponPayItems;
            ticketPayment.ReceivedAmount = PayAmount;
            ticketPayment.localOrderNo = localOrderNo;
            ticketPayment.PaymentId = this.PaymentId;

            return ticketPayment;
        }

        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            var msg = string.Empty;

            // If no consume was ever attempted in this payment process and nothing was paid by
            // fast consume, nothing was redeemed remotely. The status is set without calling the platform.
            if (!_hasPayAction && !this.IsFastConsumePaid)
            {
                this.PayStatus = PayStatus.Canceled;
                return true;
            }
            // Cancels everything sent under the current PaymentId. A failure sets Error and
            // supplies a default message when the service gives none.
            var success = this.RequestCancel(out msg);
            if (!success)
            {
                msg = string.IsNullOrEmpty(msg) ? "券撤销失败！".Localize() : msg;
                this.PayStatus = PayStatus.Error;
            }
            else
            {
                this.PayStatus = PayStatus.Canceled;
            }

            // The callback receives the message on both success and failure, including an empty
            // one on success.
            if (checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    Message = msg,
                    MessageSource = "CannelMessage"
                });
            }
            return success;
        }



        /// <summary>
        /// Manual completion is always refused; the callback, if any, is told why and false is
        /// returned.
        /// </summary>
        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            if (checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    Message = "券已发起核销无法强制完成！".Localize(), MessageSource = "DoManualCompletionMessage"
                });
            }
            return false;
        }

        public bool HasPayAction { get { return _hasPayAction; } }

        /// <summary>
        /// Redeems the used coupons at payment time. With no coupons it returns true without
        /// changing PayStatus.
        /// </summary>
        public virtual bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            if (this.UsedCoupons == null || this.UsedCoupons.Count == 0)
            {
                return true;
            }

            //先判断是否已通过快捷支付提前支付掉
            if (this.IsFastConsumePaid)
            {
                this.PayStatus = PayStatus.Paid;
                return true;
            }

            // The flag is raised before the remote call, so even a failed or uncertain Consume
            // makes a later Cannel send a remote cancel.
            _hasPayAction = true;

            string msg = null;
            if (!Consume(this.UsedCoupons, out msg))
            {
                if (checkProgressCallback != null)
                {
                    checkProgressCallback(new ProgressStep()
                    {
                        IsSuccess = false,
                        Message = string.Format("核销券失败！错误消息：{0}".Localize(), msg),
                        MessageSource = "DoPayMessage"
                    });
                }
                // The failure is logged with the order number, if a context is set, before the
                // status becomes Error.
                LoggerFactory.GetLogger().InfoFormatAsync("核销券失败！OrderNO:{0},msg:{1}",this.CurrentContext?.GetOrderSN(),msg);
                this.PayStatus = PayStatus.Error;
                return false;
            }

            this.PayStatus = PayStatus.Paid;
            return true;
        }
        /// <summary>
        /// Refunds by cancelling the redemption under the current PaymentId. Success sets Refunded;
        /// failure sets Error with a default message when the service gives none.
        /// </summary>
        public bool DoRefund(out string msg)
        {
            var success = this.RequestCancel(out msg);
            if (!success)
            {
                msg = string.IsNullOrEmpty(msg) ? "券撤销失败！".Localize() : msg;
                this.PayStatus = PayStatus.Error;
                return success;
            }

            this.PayStatus = PayStatus.Refunded;
            return success;
        }

        public bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            // Exceptions from the refund are turned into a message, and success stays false.
            string msg;
            bool success = false;
            try
            {
                success = DoRefund(out msg);
            }
            catch (Exception ex)
            {
                msg = string.Format("调用{0}支付方式时出错！信息：".Localize(), this.PaymentName) + ex.Message;
            }

            // The callback fires only when there is a message, so a quiet success sends nothing.
            if (!string.IsNullOrEmpty(msg) && checkProgressCallback != null)
            {
                checkProgressCallback(new ProgressStep()
                {
                    IsSuccess = success,
                    Message = msg,
                    MessageSource = "DoRefundMessage",
                    Sender = this
                });
            }
            return success;
        }

        /// <summary>
        /// 对比上次请求的商品信息和本次是否一致，用于判断是否需要重新计算价格
        /// </summary>
        public bool IsCoupouOrderItemsChanged()
        {
            // With no snapshot yet, no successful Prepare or Consume has happened, and this
            // reports no change.
            if (_lastRequestProductInfoList == null)
            {
                return false;
            }

            // Rebuilds the platform product list from the current context for comparison with the
            // snapshot.
            var curProductList = ((PaymentCaculateContext)this.CurrentContext).ProductsForPaymentPlatform
                .Select(o => o.BuildThirdPartyCouponProduct()).ToList();

            // SequenceEqual is order- and length-sensitive. A reordered, added or removed product
            // counts as a change, as does any difference the price comparer detects.
            var equals = _lastRequestProductInfoList.SequenceEqual(curProductList, new ThirdPartyCouponProductInfoV2.ThirdPartyCouponProductInfoV2PriceChangedEqualityComparer());
            return !equals;
        }

        /// <summary>
        /// Looks up one scanned code with the platform's Prepare call for a count of 1, using the
        /// order's original amount and current products. Returns null when the call fails or gives
        /// no response, with the service's msg.
        /// </summary>
        public virtual CommonCouponItem QueryCoupon(string inputCode,out string msg )
        {
            var context = (PaymentCaculateContext)CurrentContext;

            var service = InstanceFactory.Current.GetInstance<IThirdPartyCouponServices>();

            var request = new ThirdPartyCouponPrepareV2RequestModel
            {
                code = inputCode,
                payMethodCode = this.GetPaymentCode().ToString(),
                orderTotalAmount = context.GetOriginalAmount(),
                peltalinOrderNo = context.GetOrderSN(),
                prepareCount = 1,
                productList = context.ProductsForPaymentPlatform.Select(o => o.BuildThirdPartyCouponProduct()).ToList(),
            };

            if (!service.Prepare(request,out this._thirdPartyCouponPrepareV2ResponseModel, out msg) 
                || this._thirdPartyCouponPrepareV2ResponseModel == null)
            {
                return null;
            }

            // The snapshot is taken only after a successful Prepare, for IsCoupouOrderItemsChanged
            // to compare against.
            this._lastRequestProductInfoList = request.productList;

            return BuildCommonCouponItem(this._thirdPartyCouponPrepareV2ResponseModel);
        }


        /// <summary>
        /// Returns null when validation fails, otherwise whether there is any overflow, with
        /// readable lines describing it. Validation runs ValiateCoupon again, which makes a remote
        /// BeforeConsume call unless the payment is fast-paid.
        /// </summary>
        public bool? CheckAmountIsOverflow( out string overflowAmountInfo)
        {
            string msg = string.Empty;
            decimal overflowAmountDecimal = 0;
            decimal payAmountDecimal = 0;
            var sb = new StringBuilder();
            if (ValiateCoupon(out msg, out overflowAmountDecimal, out payAmountDecimal))
            {
                if (_thirdPartyCouponConsumeV2ResponseModel != null && _thirdPartyCouponConsumeV2ResponseModel.consumeInfo != null)
                {
                    // Only coupons with a positive overflow produce lines.
                    var groupList = _thirdPartyCouponConsumeV2ResponseModel.consumeInfo.Where(o => o.OverflowAmount > 0)?.ToList() ?? new List<ThirdPartyCouponConsumeV2ResponseInfo>();
                    //处理分组的
                    var groupCoupons = groupList.Where(o => !string.IsNullOrEmpty(o.CouponProjectId));
                    // Coupons sharing a CouponProjectId are reported on one line. Quantities come
                    // from the matching used coupon, or 1 when none matches. For example, two
                    // entries with quantities 2 and 1 give "*2+1", shown as "*3", with face values
                    // and overflows summed.
                    foreach (var groupCoupon in groupCoupons.GroupBy(o => o.CouponProjectId))
                    {
                        if (groupCoupon.Count() > 0)
                        {
                            var qty = 0;
                            foreach (var item in groupCoupon)
                            {
                                qty += (this.UsedCoupons?.FirstOrDefault(o => o.CouponCode == item.CouponCode)?.Quantity ?? 1);
                            }
                            // The first non-blank name in the group is used, with a generic coupon
                            // label as fallback.
                            var couponName = groupCoupon.Select(o => o.CouponName).Where(o => !string.IsNullOrWhiteSpace(o)).FirstOrDefault() ?? "优惠券".Localize();
                            sb.AppendLine(string.Format("【{0}】*{1} 券总面值为{2},会产生{3}元的溢收金额。",
                                couponName,
                                qty,
                                groupCoupon.Sum(o => o.CouponCanUseAmount),
                                groupCoupon.Sum(o => o.OverflowAmount)));
                        }
                    }

                    //处理正常的
                    foreach (var item in groupList.Where(o => !groupCoupons.Contains(o)))
                    {
                        var couponName = item.CouponName;
                        if (string.IsNullOrEmpty(couponName))
                        {
                            sb.AppendLine(string.Format("券面值为{0},会产生{1}元的溢收金额。", item.CouponCanUseAmount, item.OverflowAmount));
                        }
                        else
                        {
                            sb.AppendLine(string.Format("【{0}】*1 券总面值为{1},会产生{2}元的溢收金额。", couponName, item.CouponCanUseAmount, item.OverflowAmount));
                        }
                    }

                }

                overflowAmountInfo = sb.ToString();

                // Overflow lines may be empty even when this is true, since the amount comes from
                // validation and the lines from the stored response.
                return overflowAmountDecimal > 0;
            }

            overflowAmountInfo = string.Empty;
            return null;
        }

        /// <summary>
        /// Prices the used coupons. Empty input gives true with zeros. Fast-paid coupons are summed
        /// locally. Otherwise the platform's BeforeConsume pre-check runs, and its response updates
        /// each matching used coupon.
        /// </summary>
        public virtual bool ValiateCoupon(out string msg, out decimal overFlowAmount, out decimal payAmount)
        {
            msg = "";
            overFlowAmount = 0;
            payAmount = 0;

            if (this.UsedCoupons == null || this.UsedCoupons.Count == 0)
            {
                return true;
            }

            //这里快捷支付需要组合对象
            if (this.IsFastConsumePaid)
            {
                // No remote call here: dealValue on each item already holds the redeemed amount,
                // so summing gives the paid total and overflow.
                var commonCouponItems = this.UsedCoupons.Select(o => o.CommonCouponItem).ToList();
                payAmount = 0;
                overFlowAmount = 0;
                foreach (var commonCouponItem in commonCouponItems)
                {
                    payAmount += commonCouponItem.dealValue;
                    overFlowAmount += commonCouponItem.overFlowAmount;
                }
                msg = string.Empty;
                return true;
            }

            var context = CurrentContext as PaymentCaculateContext;
            // The pre-check uses GetOrderTotalAmount, while Consume always sends the original
            // amount.
            var requestModel = new ThirdPartyCouponConsumeV2RequestModel
            {
                payMethodCode = GetPaymentCode().ToString(),
                localOrderUid = this.PaymentId,
                peltalinOrderNo = context.GetOrderSN(),
                orderTotalAmount = this.GetOrderTotalAmount(),
                consumeCodeInfoList = new List<ThirdPartyCouponConsumeCodeInfo>(),
                productList = context.ProductsForPaymentPlatform.Select(o => o.BuildThirdPartyCouponProduct()).ToList(),
            };


            foreach (var couponItem in this.UsedCoupons)
            {
                // Coupons with an empty code or a quantity of 0 or less are left out of the
                // request.
                if (!string.IsNullOrEmpty(couponItem.CouponCode) && couponItem.Quantity > 0)
                {
                    requestModel.consumeCodeInfoList.Add(new ThirdPartyCouponConsumeCodeInfo
                    {
                        code = couponItem.CouponCode,
                        consumeCount = couponItem.Quantity
                    });
                }
            }

            var svc = InstanceFactory.Current.GetInstance<IThirdPartyCouponServices>();
            var success = svc.BeforeConsume(requestModel, out this._thirdPartyCouponConsumeV2ResponseModel, out msg);

            // The response is applied even when the call reports failure, as long as it has
            // consume info. payAmount and overFlowAmount may then be non-zero on a false return.
            if (this._thirdPartyCouponConsumeV2ResponseModel != null && this._thirdPartyCouponConsumeV2ResponseModel.consumeInfo != null)
            {
                foreach (var couponItem in this._thirdPartyCouponConsumeV2ResponseModel.consumeInfo)
                {
                    payAmount += couponItem.CouponUseAmount;
                    overFlowAmount += couponItem.OverflowAmount;
                    // Matching is by code and takes the first used coupon with it, so a repeated
                    // code updates only that first entry.
                    var usedCoupon = this.UsedCoupons.FirstOrDefault(o => o.CouponCode == couponItem.CouponCode);
                    if (usedCoupon != null)
                    {
                        usedCoupon.CommonCouponItem = BuildCommonCouponItem(this._thirdPartyCouponConsumeV2ResponseModel, couponItem, usedCoupon.CommonCouponItem, requestModel.productList);
                        usedCoupon.LocalOrderNo = this._thirdPartyCouponConsumeV2ResponseModel.LocalOrderNo;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Chooses the order total sent to the pre-check. When the CustomerCouponUsePlatformV2
        /// setting equals "1", the original amount is sent; otherwise the current order amount is
        /// sent.
        /// </summary>
        private decimal GetOrderTotalAmount()
        {
            var isJGZSsystem = InstanceFactory.Current.GetInstance<IUserConfigRepository>().EqualsValue(UserConfigKeys.CustomerCouponUsePlatformV2, "1", "0");
            var context = (PaymentCaculateContext)CurrentContext;
            if (!isJGZSsystem)
            {
                return context.GetOrderAmount();
            }

            return context.GetOriginalAmount();
        }

        /// <summary>
        /// Maps a Prepare response to a coupon item. CouponSellPrice fills both originalPrice and
        /// actualBuyPrice, CouponUseAmount becomes dealValue, and CouponCanUseAmount becomes
        /// totalAmount.
        /// </summary>
        private CommonCouponItem BuildCommonCouponItem(ThirdPartyCouponPrepareV2ResponseModel thirdPartyCouponPrepareV2ResponseModel)
        {
            return new CommonCouponItem()
            {
                couponType = thirdPartyCouponPrepareV2ResponseModel.CouponType,
                couponCode = thirdPartyCouponPrepareV2ResponseModel.CouponCode,
                couponName = thirdPartyCouponPrepareV2ResponseModel.CouponName,
                minConsume = thirdPartyCouponPrepareV2ResponseModel.MinConsume,
                maxConsume = thirdPartyCouponPrepareV2ResponseModel.MaxConsume,
                originalPrice = thirdPartyCouponPrepareV2ResponseModel.CouponSellPrice,
                dealValue = thirdPartyCouponPrepareV2ResponseModel.CouponUseAmount,
                couponOrderNo = thirdPartyCouponPrepareV2ResponseModel.ThirdCouponOrderNo,
                couponGroupName = thirdPartyCouponPrepareV2ResponseModel.couponGroupName,
                actualBuyPrice = thirdPartyCouponPrepareV2ResponseModel.CouponSellPrice,
                bookAmount = thirdPartyCouponPrepareV2ResponseModel.BookAmount,
                discountAmount = thirdPartyCouponPrepareV2ResponseModel.DiscountAmount,
                discountType = thirdPartyCouponPrepareV2ResponseModel.DiscountType,
                discountCode = thirdPartyCouponPrepareV2ResponseModel.DiscountCode,
                overFlowAmount = thirdPartyCouponPrepareV2ResponseModel.OverflowAmount,
                totalAmount = thirdPartyCouponPrepareV2ResponseModel.CouponCanUseAmount,
                type = thirdPartyCouponPrepareV2ResponseModel.ProductDiscountType,
                couponEndTime = thirdPartyCouponPrepareV2ResponseModel.couponEndTime
            };
        }
        /// <summary>
        /// Copies one consumed coupon's figures from a BeforeConsume or Consume response onto the
        /// given item, updating it in place when present so that other holders of the same object
        /// see the change. A new item is created only for null.
        /// </summary>
        private CommonCouponItem BuildCommonCouponItem(ThirdPartyCouponConsumeV2ResponseModel thirdPartyCouponConsumeV2ResponseModel, ThirdPartyCouponConsumeV2ResponseInfo couponItem,
            CommonCouponItem commonCouponItem, List<ThirdPartyCouponProductInfoV2> productList)
        {
            if (commonCouponItem == null)
            {
                commonCouponItem = new CommonCouponItem();
            }
            commonCouponItem.couponType = couponItem.CouponType;
            commonCouponItem.couponCode = couponItem.CouponCode;
            commonCouponItem.couponName = couponItem.CouponName;
            // Here dealValue takes the used amount. The fast path in
            // ValiateCoupon sums this value as the paid amount.
            commonCouponItem.dealValue = couponItem.CouponUseAmount;
            commonCouponItem.bookAmount = couponItem.BookAmount;
            commonCouponItem.couponGroupName = thirdPartyCouponConsumeV2ResponseModel.CouponGroupName;
            commonCouponItem.LocalOrderNo = thirdPartyCouponConsumeV2ResponseModel.LocalOrderNo;
            commonCouponItem.type = couponItem.ProductDiscountType;
            commonCouponItem.discountType = thirdPartyCouponConsumeV2ResponseModel.DiscountType;
            commonCouponItem.discountCode = thirdPartyCouponConsumeV2ResponseModel.DiscountCode;
            commonCouponItem.discountAmount = couponItem.DiscountAmount;
            commonCouponItem.DiscountInfoList = BuildDiscountInfo(thirdPartyCouponConsumeV2ResponseModel,couponItem,productList);
            // The raw discount info is also stored as JSON alongside the converted
            // DiscountInfoList.
            commonCouponItem.SetDiscountInfo(JsonHelper.ToJson(couponItem.DiscountInfoList,null));
            commonCouponItem.totalAmount = couponItem.CouponCanUseAmount;
            commonCouponItem.overFlowAmount = couponItem.OverflowAmount;


            commonCouponItem.couponDetailList = BuildCouponDetails(couponItem);

            // Assignment info is gathered from every coupon in the response, not just this one, so
            // each updated item carries the full set.
            commonCouponItem.ThirdPartyCouponAssignInfos = thirdPartyCouponConsumeV2ResponseModel.consumeInfo.Where(o => o.ThirdPartyCouponAssignInfo != null).Select(o => new ThirdPartyCouponAssignInfoAndDiscountInfo(o.ThirdPartyCouponAssignInfo, o.DiscountInfoList)).ToList();
            return commonCouponItem;
        }

        /// <summary>
        /// Produces one detail per code actually redeemed. For example, three redeemed codes give
        /// three details.
        /// </summary>
        private List<CouponDetail> BuildCouponDetails(ThirdPartyCouponConsumeV2ResponseInfo couponItem)
        {
            return couponItem.ActualConsumeCodeList.Select(o => new CouponDetail
            {
                couponCode = o
            }).ToList();
        }

        /// <summary>
        /// Turns the platform's per-product discounts into payment discount products. The batch uid
        /// is taken from the request product with the same businessUid, or null when none matches.
        /// </summary>
        private List<PaymentDiscountProduct> BuildDiscountInfo(ThirdPartyCouponConsumeV2ResponseModel thirdPartyCouponConsumeV2ResponseModel,
            ThirdPartyCouponConsumeV2ResponseInfo couponItem, IEnumerable<ThirdPartyCouponProductInfoV2> productList)
        {
            var discountproductList = new List<PaymentDiscountProduct>();

            foreach (var discountInfo in couponItem.DiscountInfoList)
            {
                discountproductList.Add(new PaymentDiscountProduct
                {
                    productUid = discountInfo.ProductUid,
                    barcode = string.Empty,
                    promotionComboGroupBatchUid = discountInfo.PromotionComboGroupBatchUid.ToString(),
                    promotionComboGroupUId = discountInfo.PromotionComboGroupUid,
                    quantity = discountInfo.Quantity,
                    discountAmount = discountInfo.DiscountAmount,
                    BatchAddUid = productList.FirstOrDefault(o => o.businessUid == discountInfo.BusinessUid)?.batchAddUid
                });
            }


            return discountproductList;
        }

        /// <summary>
        /// Returns PayStatus to Normal; coupons, PaymentId and the amounts are left as they are.
        /// </summary>
        public void ResetPayStatus()
        {
            this.PayStatus = PayStatus.Normal;
        }
        #endregion
        #region extention
        /// <summary>
        /// Holds the last Prepare result, or after a fast redemption the last redeemed item.
        /// FastPrepare feeds it to SetCommonCoupon.
        /// </summary>
        protected CommonCouponItem lastCouponItem { get; set; }
        /// <summary>
        /// 根据扫描的条码查询券信息
        /// </summary>
        /// <param name="code">扫描的条码</param>
        /// <param name="msg">错误描述</param>
        /// <returns>成功与否</returns>
        public virtual bool SetScanCode(string code, out string msg)
        {
            // Overwritten even on failure, so a failed scan clears the previous lookup.
            lastCouponItem = this.QueryCoupon(code, out msg);
            return lastCouponItem != null;
        }
        public CommonCouponItem GetLastQueryCouponItem()
        {
            return lastCouponItem;
        }
        /// <summary>
        /// 是否有可用券
        /// </summary>
        /// <returns></returns>
        public bool HasCanUseCoupon()
        {
            return UsedCoupons != null && UsedCoupons.Any();
        }
        /// <summary>
        /// Empties the list in place. PaymentId and _couponsAmount keep their values until the next
        /// SetUsedCoupons.
        /// </summary>
        public void ResetCoupon()
        {
            if (UsedCoupons != null)
            {
                UsedCoupons.Clear();
            }
        }
        /// <summary>
        /// Checks the payment amount against the coupon total. In a full check, the payable total
        /// minus other payments must equal PayAmount exactly; for example, 100 payable with 70 paid
        /// elsewhere needs a PayAmount of 30. Otherwise PayAmount and BookAmount are set to the
        /// coupon total, and the requested amount must match it.
        /// </summary>
        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            this.CurrentContext = context;
            msg = "";
            var requestAmount = context.PayableAmount;  // 需要支付的总额
            var otherAmount = context.GetPaidAmount(this, context.FullCheck);
            // 获取所有支付方式支付的金额
            requestAmount = Math.Abs(requestAmount);
            // Absolute values make both comparisons ignore sign.
            otherAmount = Math.Abs(otherAmount);
            var unpaidAmount = Math.Abs(context.RequestPayAmount);  // 当前需要支付的金额
            if (context.FullCheck)
            {
                if (requestAmount - otherAmount != this.PayAmount)
                {
                    msg = "支付金额与券抵扣的金额不一致，请检查！".Localize();
                    return false;
                }
                return true;
            }

            this.PayAmount = _couponsAmount;
            this.BookAmount = PayAmount;
            if (unpaidAmount != this.PayAmount)
            {
                msg = "请求支付的金额与券抵扣的金额不一致，请检查！".Localize();
                return false;

            }

            return true;
        }


        /// <summary>优惠券支付拒绝自动计算金额</summary>
        public override bool AllowAutoCalculate => false;

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            return this._couponsAmount;
        }

        public decimal GetWipeZeroExcludeAmount()
        {
            return this._couponsAmount;
        }
        #endregion
        #region 临时方法

        /// <summary>
        /// Passes this class's name as the first argument to the inherited WriteInfo overload.
        /// </summary>
        private void WriteInfo(string method, string description, string message)
        {
            this.WriteInfo("CommonCouponPaymentV2", method, description, message);
        }

        #endregion

        #region 网络请求相关
        /// <summary>
        /// Redeems the given coupons with the platform. On success, it saves the product snapshot
        /// and updates each matching coupon's item and local order number from the response. An
        /// empty list fails without a remote call.
        /// </summary>
        private bool Consume(List<CommonCoupon> usedCoupons, out string msg)
        {
            if (usedCoupons == null || !usedCoupons.Any())
            {
                msg = ("未设置支付券！").Localize();
                return false;
            }


            var context = CurrentContext as PaymentCaculateContext;

            var requestModel = new ThirdPartyCouponConsumeV2RequestModel
            {
                payMethodCode = GetPaymentCode().ToString(),
                localOrderUid = this.PaymentId,
                peltalinOrderNo = context.GetOrderSN(),
                orderTotalAmount = context.GetOriginalAmount(),
                consumeCodeInfoList = new List<ThirdPartyCouponConsumeCodeInfo>(),
                productList = context.ProductsForPaymentPlatform.Select(o => o.BuildThirdPartyCouponProduct()).ToList()
            };

            foreach (var couponItem in usedCoupons)
            {
                if (!string.IsNullOrEmpty(couponItem.CouponCode) && couponItem.Quantity > 0)
                {
                    requestModel.consumeCodeInfoList.Add(new ThirdPartyCouponConsumeCodeInfo
                    {
                        code = couponItem.CouponCode,
                        consumeCount = couponItem.Quantity
                    });
                }
            }

            //使用后台接口核销
            var svc = InstanceFactory.Current.GetInstance<IThirdPartyCouponServices>();
            var success = svc.Consume(requestModel, out this._thirdPartyCouponConsumeV2ResponseModel, out msg);

            if (success && this._thirdPartyCouponConsumeV2ResponseModel != null && this._thirdPartyCouponConsumeV2ResponseModel.consumeInfo != null)
            {
                // The snapshot is refreshed only on a successful redemption, so later discount
                // building and change checks use the products that were redeemed against.
                this._lastRequestProductInfoList = requestModel.productList; //保存转换后价格
                foreach (var couponItem in this._thirdPartyCouponConsumeV2ResponseModel.consumeInfo)
                {
                    var usedCoupon = usedCoupons.FirstOrDefault(o => o.CouponCode == couponItem.CouponCode);
                    if (usedCoupon != null)
                    {
                        usedCoupon.CommonCouponItem = BuildCommonCouponItem(this._thirdPartyCouponConsumeV2ResponseModel, couponItem, usedCoupon.CommonCouponItem, requestModel.productList);
                        usedCoupon.LocalOrderNo = this._thirdPartyCouponConsumeV2ResponseModel.LocalOrderNo;
                    }
                }

            }

            return success;
        }

        /// <summary>
        /// Cancels by PaymentId and payment code, so everything sent under the current id is
        /// cancelled together.
        /// </summary>
        private bool RequestCancel(out string msg)
        {
            var svc = InstanceFactory.Current.GetInstance<IThirdPartyCouponServices>();
            var request = new ThirdPartyCouponCancelV2RequestModel()
            {
                localOrderUid = this.PaymentId,
                payMethodCode = paymentCode.ToString()
            };
            ThirdPartyCouponCancelV2ResponseModel result;

            return svc.Cancel(request, out result, out msg);
        }

        #endregion

        /// <summary>
        /// Each payment process starts with a fresh batch id and a cleared pay-action flag, so
        /// Cannel in a new process skips the remote cancel until DoPay runs, unless the payment is
        /// fast-paid.
        /// </summary>
        public override void OnPreparePaymentProcess()
        {
            base.OnPreparePaymentProcess();
            _payBatchUid = UIdGenerator.CreateNew();
            this._hasPayAction = false;
        }
    }
}
