/*
 * Holds the state of one order's checkout calculation: amounts, discounts, wipe-zero settings, the
 * selected payments, coupons, cards, remarks and split-payment records. Subclasses supply the
 * pricing through the abstract hooks. Most virtual members here are defaults that report success,
 * return zero, null or an empty list, or just store their argument. SelectedPayments feeds
 * GetPaidAmount, which PayConfirmation checks against PayableAmount. Several setters route through
 * a second virtual setter, so a subclass override there also applies to these paths, and a few
 * members read settings from repositories resolved through ObjectsContainer on every call.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 支付订单上下文计算抽象类
    /// </summary>
    public abstract class PaymentCaculateContext : IPaymentCaculateContext, IRemarkWriteable
    {
        /// <summary>
        /// Starts SelectedPayments as an empty list so GetPaidAmount and PayConfirmation can run
        /// before any payment is chosen.
        /// </summary>
        public PaymentCaculateContext()
        {
            this.SelectedPayments = new List<IPayment>();

        }

        /// <summary>
        /// 订单UId
        /// </summary>
        public abstract long OrderUId { get; }

        public abstract decimal GetPassProductAmount();

        /// <summary>
        /// 使用的优惠券数量
        /// </summary>
        public abstract int UseCouponCount { get; }

        public abstract bool GetCanUsePrepaidCard(IPayment payment, IEnumerable<PrepaidCardDto> selectedPrepaidCards, out IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg);

        public abstract bool InitOrderInfo(out string msg);

        public abstract bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg);

        public abstract bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg);

        public abstract bool SetUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg);

        public abstract bool GetCanUseShoppingcard(IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg);

        public abstract bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg);

        public abstract bool SetRequestOrderAmount(decimal? amount, out string msg);

        /// <summary>
        /// Names the kind of payment context; subclasses name themselves, the default is the class name.
        /// </summary>
        public virtual string ContextTypeName
        {
            // Because GetType is resolved at run time, the default yields the concrete subclass
            // name, not this abstract class's name.
            get { return GetType().Name; }
        }

        /// <summary>
        /// Whether paying more than is due is allowed; null leaves it to the payment method.
        /// </summary>
        public virtual bool? AllowOverPay
        {
            get { return null; }
        }

        /// <summary>
        /// What was already paid or refunded on the order before this payment (split payment); null when nothing was.
        /// </summary>
        public PartialPaidInfo PartialPaidInfo { get; set; }

        /// <summary>
        /// 改单信息：原单、原单的付款和核销的券，以及改单时各自的退款记录
        /// </summary>
        public ChangeOrderInfo ChangeOrderInfo { get; set; }

        /// <summary>
        /// 买单（三方平台买单）带来的券
        /// </summary>
        public List<MaiDanCouponInfo> MaiDanCoupons { get; set; }

        /// <summary>
        /// 三方平台的优惠规则（美团买单），算价时交给计算引擎
        /// </summary>
        public List<ThirdDiscountRule> ThirdDiscountRules { get; set; }

        /// <summary>
        /// A part of a payment of a partly paid order was refunded: the refund goes beside the payment
        /// it belongs to, so the paid payments show what is left.
        /// </summary>
        public virtual bool OnCompletedOfPartialRefund(TicketPayment paidTicketPayment, TicketPayment refundTicketPayment, ref string msg)
        {
            // Either record missing fails with a message and leaves PartialPaidInfo untouched, so
            // a failed call adds no half-built entry.
            if (paidTicketPayment == null || refundTicketPayment == null)
            {
                msg = "退款记录为空！";
                return false;
            }
            // PartialPaidInfo and its list are created lazily, so the first refund on an order
            // that had no split-payment info still has somewhere to go.
            if (PartialPaidInfo == null)
            {
                PartialPaidInfo = new PartialPaidInfo();
            }
            if (PartialPaidInfo.PaidOrRefundedPaymentInfos == null)
            {
                PartialPaidInfo.PaidOrRefundedPaymentInfos = new List<PaidTicketPayment>();
            }
            // The refund entry copies the refund payment's identity and method, and sets Uidx to
            // the paid payment's UId to tie the refund to the payment it reduces.
            var refund = new PaidTicketPayment
            {
                UId = refundTicketPayment.UId,
                TicketUId = refundTicketPayment.TicketUId,
                PayMethod = refundTicketPayment.PayMethod,
                PayMethodCode = refundTicketPayment.PayMethodCode,
                PayMethodName = refundTicketPayment.PayMethodName,
                Amount = refundTicketPayment.Amount > 0 ? -refundTicketPayment.Amount : refundTicketPayment.Amount,
                localOrderNo = refundTicketPayment.localOrderNo,
                Uidx = paidTicketPayment.UId
            };
            // Each call appends, so reporting the same refund twice records it twice.
            PartialPaidInfo.PaidOrRefundedPaymentInfos.Add(refund);
            return true;
        }

        /// <summary>
        /// The member's subsidy statistics (ISubsidyruleServices.GetSubsidyAmountStatistics); null when there is no subsidy.
        /// </summary>
        public Subsidyamountstatitis Subsidyamountstatitis { get; set; }

        public abstract bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg);

        public abstract decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint);

        public abstract void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue);

        public abstract bool OnPaymentSelected(IPayment payment, out string msg);

        public abstract bool OnSelectedPaymentsChanged(IPayment payment, out string msg);

        public abstract bool OnRemovePayment(IPayment payment, out string msg);

        public abstract bool OnClearPayments(out string msg);

        public abstract bool OnPayableAmountChanged(IPayment payment, out string msg);

        public abstract bool OnCompleted(out string msg);

        public abstract bool OrderConfirmation(out string msg);

        public abstract bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg);

        public abstract bool ChangeCustomerWithPayment(IPayment payment, Customer customer, bool needRunPromotion, out string msg);

        public abstract string GetOrderSN();

        public abstract decimal GetOriginalAmount();

        public PaymentSnapshot PaymentSnapshot{ get; set; }

        public int? NumberOfDiners { get; set; }

        public bool? IsHangOrder { get; set; }

        public GuestInfo GuestInfo { get; set; }

        /// <summary>
        /// 组可用的支付方式
        /// </summary>
        public IEnumerable<int> AvailablePayments { get; set; }

        /// <summary>
        /// 默认选中的支付方式
        /// </summary>
        public int? DefaultSelectPayment { get; set; }

        public IEnumerable<int> NotSupportedPayments { get; set; }
        
        public virtual IPaymentViewSetting PaymentViewSetting { get; set; }

        /// <summary>
        /// 订单原始金额（未使用优惠券及其它优惠）
        /// </summary>
        public decimal OrderAmount { get; set; }
        /// <summary>
        /// 订单整单折扣
        /// </summary>
        public decimal OrderEntireDiscount { get; set; }
        /// <summary>
        /// 订单优惠折扣金额（仅为了显示）
        /// </summary>
        public decimal ReductionAmount { get; set; }



        /// <summary>
        /// 扣除其它优惠抵扣金额后可以用于优惠券优惠（使用优惠券后剩余的金额）
        /// </summary>
        public decimal Deposit { get;  set; }

        public long DepositUid { get; protected set; }

        public long AppointmentUid { get; set; }

        /// <summary>
        /// 手工改价抵扣金额
        /// </summary>
        public decimal ManualDiscountAmount { get; protected set; }

        /// <summary>
        /// 手工赠送优惠
        /// </summary>
        public decimal ManualGiftAmount { get; protected set; }

        public bool FullCheck { get; set; }

        /// <summary>
        /// 设置服务人员
        /// </summary>
        public IEnumerable<SaleGuider> SaleGuiders { get; protected set; }

        public int? notNeedRewardPoint { get; set; }

        /// <summary>
        /// Does nothing in the base class; ProductsForPaymentPlatform stays as it was set.
        /// </summary>
        public virtual void BuildPaymentProducts()
        { 

        }
        /// <summary>
        /// Stores the list as given, null included, and always succeeds.
        /// </summary>
        public virtual bool SetSaleGuider(IEnumerable<SaleGuider> guiders, out string msg)
        {
            msg = string.Empty;
            this.SaleGuiders = guiders;

            return true;
        }

        /// <summary>
        /// Zero is the base answer; only an overriding context computes a total that excludes
        /// whole-order discount.
        /// </summary>
        public virtual decimal GetTotalAmountByDisableEntireDiscount()
        {
            return 0M;
        }


        public virtual bool OnPack(out string msg)
        {
            msg = string.Empty;

            return true;
        }

        public virtual bool OnUnpack(out string msg)
        {
            msg = string.Empty;

            return true;
        }

        /// <summary>
        /// Zero is the base answer; only an overriding context computes an amount here.
        /// </summary>
        public virtual decimal GetPeltaLinThridCouponPayAmount()
        {
            return 0m;
        }

        /// <summary>
        /// True is the base answer, and GetPassProductDiscountAmount below returns zero, so the
        /// base class reports pass products in use with no discount from them.
        /// </summary>
        public virtual bool UsingPassProduct()
        {
            return true;
        }

        public virtual decimal GetPassProductDiscountAmount()
        {
            return decimal.Zero;
        }

        #region payment control

        /// <summary>
        /// 当前支付条目还未支付金额(现金支付会大于这个值，需要找零)
        /// </summary>
        public decimal PayableAmount { get; protected set; }

        /// <summary>
        /// 要求支付的金额。
        /// 抹零后的最终金额，按抹零的规则进行抹零，该金额消费券是不可见不可用的
        /// </summary>
        public decimal RequestPayAmount { get; set; }

        /// <summary>
        /// 要求现金支付的金额。
        /// 现金支付才需要抹零，其它支付方式是和抹零无关的，支付时会根据抹零设置计算支付金额
        /// </summary>
        public decimal? RequestCashPayAmount { get; set; }

        /// <summary>
        /// 抹零
        /// </summary>
        public decimal WipeZero { get; set; }

        /// <summary>
        /// 非共享优惠码的抹零
        /// </summary>
        public decimal UnsharedWipeZero { get; set; }

        /// <summary>
        /// 共享优惠码的抹零
        /// </summary>
        public decimal SharedWipeZero { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal OrderDiscount { get; protected set; }

        /// <summary>
        /// 使用积分
        /// </summary>
        public decimal? UsePoint { get; protected set; }

        /// <summary>
        /// 使用积分兑换
        /// </summary>
        public bool UsePointExchangeMoney { get; set; }

        
        public bool EnableAutoUsePointExchangeProduct { get; set; }

        /// <summary>
        /// 请求订单金额
        /// </summary>
        public decimal? RequestOrderAmount { get; protected set; }
        /// <summary>
        /// 用于第三方支付平台的商品列表,PeltaLinProductUid + ExtInfoUid唯一；0为无规格
        /// </summary>
        public IEnumerable<PaymentProduct> ProductsForPaymentPlatform { get; set; }

        /// <summary>
        /// 用于第三方支付平台的套餐组列表，按套餐组批次号与套餐组UId去重
        /// </summary>
        public IEnumerable<PromotionComboGroupInfo> PackageForPaymentPlatform
        {
            get
            {
                // The list is rebuilt on every read, so repeated reads cost a full pass over the
                // products each time and return independent lists.
                var result = new List<PromotionComboGroupInfo>();
                if (this.ProductsForPaymentPlatform != null && this.ProductsForPaymentPlatform.Any())
                {
                    foreach (var product in this.ProductsForPaymentPlatform)
                    {
                        // Products with no batch id, or with a group UId of 0, are not part of a
                        // combo group and are left out.
                        if (string.IsNullOrEmpty(product.promotionComboGroupBatchUid)
                            || product.promotionComboGroupUId == 0)
                        {
                            continue;
                        }
                        // Batch id plus group UId is the key, and the first product seen for a key
                        // supplies quantity, SKU, name and price. For example, products A and B
                        // both in batch "b1", group 5, plus product C with an empty batch id, give
                        // one entry built from A.
                        if (!result.Exists(o => o.promotionComboGroupBatchUid == product.promotionComboGroupBatchUid && o.promotionComboGroupUId == product.promotionComboGroupUId))
                        {
                            result.Add(new PromotionComboGroupInfo
                            {
                                promotionComboGroupUId = product.promotionComboGroupUId,
                                promotionComboGroupBatchUid = product.promotionComboGroupBatchUid,
                                promotionComboGroupQuantity = product.promotionComboGroupQuantity,
                                thirdPartySkuCode = product.thirdPartySkuCode,
                                promotionComboGroupName = product.promotionComboGroupName,
                                promotionComboGroupPrice = product.promotionComboGroupPrice,
                            });
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// 订单类型
        /// </summary>
        public int OrderType { get; protected set; }
        /// <summary>
        /// 订单备注要附加到小票的额外数据，如洗车服务信息
        /// </summary>
        public string ExtraData { get; set; }

        public string BusinessType { get; set; }

        public string body { get; set; }

        /// <summary>
        /// 会员 
        /// </summary>
        public virtual Customer Customer { get; set; }

        public string DeliverValue { get; set; }
        public string LineUp { get; set; }

        public bool? AllowCustomerCredit { get; set; }

        /// <summary>
        /// 会员已赊账金额
        /// </summary>
        public decimal CustomerCreditAmount { get; set; }

        /// <summary>
        /// 会员赊账限制金额
        /// </summary>
        public decimal CustomerCreditLimitAmount { get; set; }


        /// <summary>
        /// 启用余额选择只能使用一种付款方式开关
        /// </summary>
        public bool UseSinglePayMode { get; set; }

        /// <summary>
        /// 选择的储值卡
        /// </summary>
        public IEnumerable<ShoppingCardDto> SelectedShoppingCards { get; set; }

        /// <summary>
        /// 成功使用储值卡
        /// </summary>
        public IEnumerable<ShoppingCardCost> UsedShoppingCards { get; set; }



        public IEnumerable<PrepaidCardDto> UsedPrepaidCardDtos { get; set; }

        /// <summary>
        /// 成功使用充值卡
        /// </summary>
        public IEnumerable<PrepaidCardCost> UsedPrepaidCards { get; set; }


        /// <summary>
        /// This returns null, and so do ProductUids and ProductBrandUids, unless a subclass
        /// overrides them; any caller must handle null rather than an empty collection.
        /// </summary>
        public virtual Dictionary<long, decimal> CategorySubtotals { get { return null; } }

        public virtual IEnumerable<long> ProductUids { get { return null; } }

        public virtual IEnumerable<long> ProductBrandUids { get { return null; } }

        /// <summary>
        /// 选择的优惠券
        /// </summary>
        public IEnumerable<CouponCost> SelectedCoupons { get; protected set; }

        /// <summary>
        /// 可用的优惠券
        /// </summary>
        public IEnumerable<CouponCost> UsedCoupons { get; protected set; }

        /// <summary>
        /// 已使用优惠券优惠
        /// </summary>
        public decimal UsedCouponDiscountMoney { get; set; }

        /// <summary>
        ///已使用优惠（优惠不包括优惠券和第三方优惠券优惠):优惠券优惠+第三方优惠券优惠
        /// </summary>
        public decimal UsedNonCouponDiscountMoney { get; set; }

        /// <summary>
        /// 使用的支付方式
        /// </summary>
        public List<IPayment> SelectedPayments { get; protected set; }

        /// <summary>
        /// 支付处理错误码
        /// </summary>
        public PaymentErrorCode ErrorCode { get; set; }
        
        /// <summary>
        /// 找零
        /// </summary>
        public decimal ChangeAmount { get; set; }

        /// <summary>
        /// 扫码设备支付返回的凭证信息（打印小票时使用）
        /// </summary>
        public OKPayInfo OKPayInfo { get; set; }

        /// <summary>
        /// 是否允许在支付界面退回已使用的券（默认不允许；支持的订单上下文重写）
        /// </summary>
        public virtual bool CheckRefundCouponEnable()
        {
            // The base context never allows coupons to be returned; CheckRefundCouponItemEnable
            // likewise refuses every pending order.
            return false;
        }

        /// <summary>
        /// 某一挂单上使用的券是否允许退回（默认不允许；支持的订单上下文重写）
        /// </summary>
        public virtual bool CheckRefundCouponItemEnable(long pendingOrderUid)
        {
            return false;
        }

        /// <summary>
        /// 余额变化值
        /// </summary>
        public decimal CustomerBalanceChangeAmount { get; set; }

        /// <summary>
        /// 是否退款
        /// </summary>
        public bool IsRefund { get; set; }
        
        /// <summary>
        /// 支付结账界面数据集合
        /// </summary>
        public object ViewData { get; set; }                       
        #endregion

        public bool IsPrintPreOrderEnabled { get; set; }
        
        public bool PrintInvoiceQRCodeEnable { get; set; } = false;

        public bool TicketPrintMailTheQRCodeEnable { get; set; } = false;

        public int NextConsumptionReminderDays { get; private set; }


        /// <summary>
        /// Values of zero or less are stored as 0, so for example -3 becomes 0, and
        /// NextConsumptionReminderDays is never negative.
        /// </summary>
        public void SetNextConsumptionReminderDays(int days)
        {
            //只有大于0的有效值
            if (days > 0)
            {
                NextConsumptionReminderDays = days;
            }
            else
            {
                NextConsumptionReminderDays = 0;
            }
        }

        /// <summary>
        /// 取得五舍六入方式
        /// </summary>
        /// <returns></returns>
        public WipeZeroMode GetWipeZeroMode() {
            // Reads the stored user option on every call and never consults the per-order mode
            // from SetManualWipeZeroMode; that mode is exposed separately by
            // GetManualWipeZeroMode.
            IUserOptionRepository db = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IUserOptionRepository>();
            var option = db.Get();
            return option.GetWipeZeroMode();
        }

        /// <summary>
        /// Null means no manual mode was chosen for this context instance. Only
        /// SetManualWipeZeroMode changes it, and passing null there clears it again.
        /// </summary>
        private WipeZeroMode? manualWipeZeroMode = null;


        /// <summary>
        /// 手工设置该订单的抹零模式(并不会把这个模式保存起来，下一笔订单使用的时候会被清空)
        /// </summary>
        /// <param name="mode">抹零模式，如果为空，那么将修改为读取配置</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool SetManualWipeZeroMode(WipeZeroMode? mode, out string msg)
        {
            // Always succeeds; the mode is only kept on this instance and nothing here persists
            // it.
            this.manualWipeZeroMode = mode;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 获取抹零模式，如果为null说明没有被设置
        /// </summary>
        /// <returns></returns>
        public WipeZeroMode? GetManualWipeZeroMode()
        {
            return this.manualWipeZeroMode;
        }


        /// <summary>
        /// 是否打印小票
        /// </summary>
        protected bool isPrintTicket { get; private set; }


        /// <summary>
        /// 设置是否需要自动打印小票
        /// </summary>
        public void SetIsPrintTicket(bool isPrint)
        {
            this.isPrintTicket = isPrint;
        }

        /// <summary>
        /// 已使用会员卡优惠
        /// </summary>
        public decimal UsedPrivilegeCardsDiscountMoney { get; protected set; }

        /// <summary>
        /// 选择的会员卡优惠
        /// </summary>
        public IEnumerable<CustomerPrivilegeCard> SelectedPrivilegeCards { get; protected set; }

        /// <summary>
        /// 可用的会员卡优惠
        /// </summary>
        public IEnumerable<CustomerPrivilegeCard> UsedPrivilegeCards { get; protected set; }

        public virtual bool SetUsePrivilegeCards(IEnumerable<CustomerPrivilegeCard> selectPrivilegeCards,
            out decimal usedPrivilegeCardsDiscountMoney, out string msg)
        {
            // The base class reports success with a zero discount and does not record the cards,
            // so SelectedPrivilegeCards and UsedPrivilegeCards are left as they were.
            msg = string.Empty;
            usedPrivilegeCardsDiscountMoney = 0;
            return true;
        }

        public virtual bool GetCanUsePrivilegeCards(IEnumerable<CustomerPrivilegeCard> selectPrivilegeCards,
            out IEnumerable<CustomerPrivilegeCard> canUsePrivilegeCards, out decimal usePrivilegeCardsDiscountMoney, out string msg)
        {
            // The base class reports success with an empty usable list and a zero discount.
            msg = string.Empty;
            canUsePrivilegeCards = new List<CustomerPrivilegeCard>();
            usePrivilegeCardsDiscountMoney = 0;
            return true;
        }

        public virtual void RestoreShoppingcartCustomerPrivilegeCards()
        {

        }

        public virtual bool SetUsedPrepaidCards(IEnumerable<PrepaidCardDto> prepaidCardDtos, out string msg)
        {
            // A null list becomes an empty one, so UsedPrepaidCardDtos is never null after this
            // call and the mapping below cannot fail on null.
            if (prepaidCardDtos == null) { prepaidCardDtos = new List<PrepaidCardDto>(); }
            this.UsedPrepaidCardDtos = prepaidCardDtos;
            // Each DTO becomes a cost tied to this order's OrderUId, with a fresh generated id.
            // HasSelectionRule is true only when the card has at least one selection rule item.
            // ToList fixes the ids once instead of regenerating them on each enumeration.
            IEnumerable<PrepaidCardCost> prepaidCardCosts= prepaidCardDtos.Select(o => new PrepaidCardCost
            {
                amount = o.UseAmount,
                balance = o.Balance,
                CardNo = o.CardNumber,
                prepaidCardUid = o.UId,
                ticketUid = this.OrderUId,
                HasSelectionRule = o.SelectionRuleItems != null && o.SelectionRuleItems.Any(),
                id = UIdGenerator.CreateNew(),
            }).ToList();

            // Hands off to the cost overload, which is virtual, so a subclass override of that
            // overload also handles DTO input.
            return this.SetUsedPrepaidCards(prepaidCardCosts, out msg);
        }

        public virtual bool SetUsedPrepaidCards(IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
        {
            msg = string.Empty;
            // The base class stores the costs as given, without validating amounts against
            // balances.
            UsedPrepaidCards = prepaidCardCosts;
            return true;
        }

        #region Payment event handler

        /// <summary>
        /// 获取已支付的金额（仅支付完成才算）
        /// </summary>
        /// <param name="payment">当前支付条目，用于去除本身，如果其值为null，那么一条都不会过滤</param>
        /// <returns></returns>
        public virtual decimal GetPaidAmount(IPayment payment)
        {
            // This overload counts cash payments as well.
            return GetPaidAmount(payment, true);
        }


        /// <summary>
        /// 获取已支付的金额（仅支付完成才算）
        /// </summary>
        /// <param name="payment">当前支付条目，用于去除本身，如果其值为null，那么一条都不会过滤</param>
        /// <returns></returns>
        public virtual decimal GetPaidAmount(IPayment payment,bool includeCach)
        {
            // Guards against a subclass having replaced SelectedPayments with null through the
            // protected setter.
            if (this.SelectedPayments == null)
                return 0;
            IEnumerable<IPayment> query = this.SelectedPayments;
            // With includeCach false, payments whose PayMethodType is Cash are dropped before
            // summing, giving the non-cash paid total.
            if (!includeCach)
                query = this.SelectedPayments.Where(o => o.PayMethodType != PayMethodType.Cash);

            // The given payment is excluded by Equals, so a payment can ask how much the others
            // cover. For example, with payments of 30 and 50, passing the 50 one returns 30.
            return query.Where(o => !o.Equals(payment)).Sum(o => o.PayAmount);
        }

        /// <summary>
        /// 获取并清空上次选中哪些优惠链接
        /// </summary>
        public virtual IEnumerable<PromotionExpectedItemWrapper> GetEffectDiscountRules()
        {
            // The base class returns a new empty array, so callers get no rules and never null.
            return new PromotionExpectedItemWrapper[] { };
        }

        /// <summary>
        /// 设置优惠链接
        /// </summary>
        /// <param name="discounts">勾选的优惠链接</param>
        /// <param name="changed">是否修改了</param>
        /// <param name="newDiscounts">如果"收银设置 - 是否开启优惠链接重计算平台会员优惠功能"开关开启 且 "changed" = true，则计算后返回重新计算后更新的优惠</param>
        /// <param name="msg">输出信息</param>
        /// <returns></returns>
        public virtual bool SetEffectDiscountRules(IEnumerable<PromotionExpectedItemWrapper> discounts, bool changed, out IEnumerable<PromotionExpectedItemWrapper> newDiscounts, out string msg)
        {
            // The base class accepts any selection and returns no recalculated discounts,
            // newDiscounts being null, whatever the value of changed.
            msg = "";
            newDiscounts = null;
            return true;
        }

        /// <summary>
        /// 获取满赠规则额外折扣金额
        /// </summary>
        /// <param name="key"></param>
        /// <param name="discountAmount"></param>
        /// <returns></returns>
        public virtual bool GetAdditionalRateDiscountAmount(string key, out decimal discountAmount)
        {
            // False with a zero amount means no additional discount is known for the key in the
            // base class.
            discountAmount = 0;
            return false;
        }

        /// <summary>
        /// 获取未使用优惠券的原因
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool GetUnusedCouponReasons(out string msg)
        {
            // Calls the abstract overload and discards its list of unused coupons, keeping only
            // the success flag and the message.
            return GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out msg);
        }


        /// <summary>
        /// 设置使用的积分，并返回当前能使用的积分
        /// </summary>
        /// <param name="point"></param>
        /// <param name="usePointAmount">返回给的金额</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool RefreshUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
        {
            // The base class reports failure, returns zero money and leaves point unchanged.
            usePointAmount = 0;
            msg = string.Empty;
            return false;
        }


        /// <summary>
        /// 返回积分兑换价钱
        /// </summary>
        /// <param name="usedPoint"></param>
        /// <returns></returns>
        public virtual decimal GetExchangeProductByCustomerPoint(ref decimal usedPoint)
        {
            return 0;
        }

        /// <summary>
        /// 针对外带订单，是否上传完成状态
        /// </summary>
        /// <returns></returns>
        public virtual bool EnableSyncComplete()
        {
            // The repository is resolved on every call. Syncing is only enabled for an order with
            // a member who has a number, and only when the setting equals "1"; a missing setting
            // reads as "" and disables it.
            var systemSettingRepository =
                PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>();
            return this.Customer != null && !string.IsNullOrEmpty(this.Customer.Number)
                   && systemSettingRepository.GetValue(SystemSettingKey.EnableSyncTakeOutOrderDoneStatus, "") == "1";
        }


        public virtual void OnPayFail(bool needQueryPaymentInfoInBackground)
        {

        }

        public virtual void OnExitTransaction(int? needRefund, bool needQueryPaymentInfoInBackground)
        {

        }

        /// <summary>
        /// 手动点击完成按钮后调用
        /// </summary>
        /// <param name="needQueryPaymentInfoInBackground"></param>
        public virtual void OnManuallyCompletePay(bool needQueryPaymentInfoInBackground)
        {

        }

        #endregion

        #region 第三方外卖平台优惠券

        public virtual Dictionary<ThirdCouponInfo, int> GetUsedThirdCoupons()
        {
            return null;
        }

        /// <summary>
        /// Null until SetUsedThirdCoupons runs; it is replaced as a whole list, never edited in
        /// place by this class.
        /// </summary>
        protected internal List<CommonCoupon> UsedThirdCoupons { get; private set; }

        internal virtual bool SetUsedThirdCoupons(List<CommonCoupon> useCoupons, out string msg)
        {
            // The base class stores the list reference as given and always succeeds.
            this.UsedThirdCoupons = useCoupons;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Adds coupons to the ones the order already uses (the coupon payment's fast scan).
        /// </summary>
        internal virtual bool AppendThirdCoupons(IEnumerable<CommonCoupon> coupons, ref string msg)
        {
            // Builds a new list from a copy of the current coupons, treating null as empty, so the
            // stored list is only replaced when the setter accepts the combined list.
            var allCoupons = new List<CommonCoupon>(this.UsedThirdCoupons ?? new List<CommonCoupon>());
            // Null input appends nothing; duplicates are not filtered, so a coupon scanned twice
            // appears twice.
            allCoupons.AddRange(coupons ?? Enumerable.Empty<CommonCoupon>());
            string setMessage;
            // Goes through the virtual setter so any validation a subclass adds there also covers
            // appended coupons. On failure its message is passed out; on success msg is left as
            // the caller passed it.
            if (!SetUsedThirdCoupons(allCoupons, out setMessage))
            {
                msg = setMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取可组合的优惠券组合。
        /// </summary>
        /// <param name="coupons"></param>
        /// <returns></returns>
        public  virtual IEnumerable<CombineResult> GetCombineResults(List<CouponDto> coupons)
        {
            return null;
        }

        /// <summary>
        /// 获取最佳组合优惠券，如果未启用此特性，直接返回null。
        /// </summary>
        /// <param name="coupons">当前订单券，券必包含 ProcessAmount 属性。</param>
        /// <returns></returns>
        public virtual CombineCouponResult GetOptimalCombineCoupon(IEnumerable<CouponDto> coupons)
        {
            return null;
        }

        /// <summary>
        /// 是否设置了使用最佳优惠券组合
        /// </summary>
        /// <returns></returns>
        public virtual bool IsUseOptimalCombineCoupon()
        {
            return false;
        }

        /// <summary>
        /// 使用最佳优惠券组合
        /// </summary>
        /// <param name="combineCoupon"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool UseOptimalCombineCoupon(CombineCouponResult combineCoupon, out string msg)
        {
            msg = string.Empty;
            return true;
        }

        #endregion 第三方外卖平台优惠券

        #region 会员赊账的三个方法

        /// <summary>
        /// 检查会员赊账金额 
        /// </summary>
        /// <param name="customer">会员对象</param>
        /// <param name="requestPayAmount">请求支付金额。</param>
        /// <param name="creditAmount">返回值：会员赊账额度，如果循环赊账模式，此值为会员可用赊账额度</param>
        /// <param name="canUseCreditAmount">返回可用的赊账额度，用于余额优先、赊账优先、纯赊账模式，不同于会员的赊账额度</param>
        /// <param name="msg">消息输出。</param>
        /// <returns>true:返回当前会员可闲置额度、赊账额度都大于返回当前会员是否 请求支付金额。否则返回false</returns>
        public virtual bool CheckAllowCreditAmount(Customer customer, decimal requestPayAmount, out decimal creditAmount, out decimal canUseCreditAmount, out decimal? canUseAmount, out string msg)
        {
            // A request of zero or less fails with all outputs zeroed and canUseAmount null.
            if (requestPayAmount <= 0)
            {
                canUseAmount = null;
                creditAmount = 0;
                canUseCreditAmount = 0;
                msg = PeltaLin.LocalizeExtensions.Localize("Key_会员余额请求支付金额无效", "Full", defaultText: "会员余额请求支付金额无效!");
                return false;
            }
            // Returning false here means no credit is needed: when the balance covers the request
            // (for example, balance 120 against a request of 100), every output is zero or null.
            decimal remain = customer.Money - requestPayAmount;
            if (remain >= 0)
            {
                //此时，说明，会员余额充足，不需要赊账
                canUseAmount = null;
                creditAmount = 0;
                canUseCreditAmount = 0;
                msg = PeltaLin.LocalizeExtensions.Localize("Key_会员余额充足无需赊账", "Full", defaultText: "会员余额充足无需赊账!");
                return false;
            }
            // After this, remain is the shortfall the balance cannot cover. For example, balance
            // 30 against a request of 100 gives 70.
            remain = Math.Abs(remain);//返回绝对值
            creditAmount = customer.creditLimit;//返回会员传过来的会员赊账额度
            msg = string.Empty;

            // A credit limit of 0 still returns true, reporting PayableAmount as usable and zero
            // credit; no limit check is made.
            if (creditAmount == 0)//会员赊账额度为0
            {                
                canUseAmount = PayableAmount;
                canUseCreditAmount = creditAmount;
                return true;
            }

            // When the shortfall fits in the limit the call succeeds. Balance 30, limit 100 and
            // shortfall 70 give canUseAmount 130 and canUseCreditAmount 100. A negative balance
            // reduces the credit: balance -20, limit 100 and a request of 50 give canUseAmount 80
            // and canUseCreditAmount 80.
            if (remain <= creditAmount)
            {
                canUseAmount = customer.Money+creditAmount;
                canUseCreditAmount = customer.Money < 0 ? customer.Money + creditAmount : creditAmount;
                return true;
            }

            // The shortfall exceeds the limit. For example, balance 30, limit 50 and a request of
            // 100 give a shortfall of 70, canUseCreditAmount 50 and canUseAmount 80, and the call
            // fails with a message that shows balance, usable amount and limit.
            canUseCreditAmount= customer.Money < 0 ? customer.Money + creditAmount : creditAmount;
            //如果还不足够，那么说明，总额不够，无法完成赊账
            canUseAmount = customer.Money+customer.creditLimit;
            msg = string.Format(PeltaLin.LocalizeExtensions.Localize("Key_会员已赊账_剩余赊账额度不足", "Full", defaultText: "赊账额度不足！会员余额{0:0.##},当前可用赊账额度{1:0.##},赊账总额度{2:0.##}。"), customer.Money, canUseAmount, creditAmount);
            return false;
                
           
        }

        /// <summary>
        /// 检查会员赊账金额 
        /// </summary>
        /// <param name="customer">会员对象</param>
        /// <param name="requestPayAmount">请求支付金额。</param>
        /// <param name="allowCreditAmount">返回值：当前会员可闲置额度、赊账额度都大于返回当前会员是否 requestPayAmount 值，true 则是可赊账。</param>
        /// <param name="msg">消息输出。</param>
        /// <returns>true:返回当前会员可闲置额度、赊账额度都大于返回当前会员是否 requestPayAmount 值。否则返回false</returns>
        public virtual bool CheckAllowCreditAmount(Customer customer, decimal requestPayAmount, out decimal allowCreditAmount, out string msg)
        {
            decimal? canUseAmount;
            decimal canUseCreditAmount;
            // The outputs are remapped: this overload's allowCreditAmount receives the full
            // overload's canUseCreditAmount (the usable credit), while the full overload's
            // creditAmount and canUseAmount are discarded in locals.
            return CheckAllowCreditAmount(customer, requestPayAmount, out canUseCreditAmount,out allowCreditAmount,out canUseAmount, out msg);
        }

        #endregion

        /// <summary>
        /// 检查工作卡切换的餐食项杯套（包材）库存是否足够
        /// </summary>
        /// <param name="deliverId"></param>
        /// <returns></returns>
        public virtual bool CheckCaseProductItemStock(int deliverId)
        {
            return true;
        }

        /// <summary>
        /// Both SetDeliverValue overloads only store the value; the one with msg always succeeds.
        /// </summary>
        public virtual void SetDeliverValue(string deliverValue)
        {
            this.DeliverValue = deliverValue;
        }
        public virtual bool SetDeliverValue(string deliverValue, out string msg)
        {
            msg = string.Empty;
            this.DeliverValue = deliverValue;
            return true;
        }
        public virtual void SetLineUp(string lineUp)
        {
            this.LineUp = lineUp;
        }

        #region 标签
        /// <summary>
        /// 订单关联的标签
        /// </summary>
        public IEnumerable<long> SelectedTagUIds { get; protected set; }
        #endregion
        
        /// <summary>
        /// 支持的退订方式
        /// </summary>
        public virtual PaymentRefundMode PaymentRefundMode
        {
            get
            {
                // The base context supports only whole-order refunds; contexts that refund
                // differently override this.
                return PaymentRefundMode.RefundOrder;
            }
        }
        /// <summary>
        /// Stores the tag ids as given, null included, and always succeeds.
        /// </summary>
        public virtual bool SetOrderTags(IEnumerable<long> tagUIds, out string msg)
        {
            msg = string.Empty;
            this.SelectedTagUIds = tagUIds;
            return true;
        }

        #region 订单备注相关
        /// <summary>
        /// 附加备注到小票或订单的数据项中，
        /// <para>需要附加请实现此方法（并自行调用 SetData）</para>
        /// </summary>
        /// <param name="remark"></param>
        public virtual void AppendPaymentRemarkToTicket(string remark)
        {
            // The base class keeps a payment remark in additionalRemark, so it appears in
            // GetRemarkWithAdditionalRemark but not in GetRemark.
            this.AppendAdditionalRemark(remark);
        }

        /// <summary>
        /// 订单备注，用于给前台显示和输出小票
        /// </summary>
        protected string remark;
        /// <summary>
        /// 订单备注(非小票其它地方输出的备注)
        /// </summary>
        protected string additionalRemark;

        /// <summary>
        /// 获取订单备注
        /// </summary>
        /// <returns></returns>
        public string GetRemark()
        {
            // Never returns null, so callers can concatenate without checks.
            return this.remark ?? string.Empty;
        }

        /// <summary>
        /// 设置订单备注
        /// </summary>
        /// <param name="remark"></param>
        public void SetRemark(string remark)
        {
            this.remark = remark;
        }
        /// <summary>
        /// 订单标签
        /// </summary>
        private string _tagsString = string.Empty;

        /// <summary>
        /// 设置订单标签
        /// </summary>
        /// <param name="tags"></param>
        public void SetTags(IEnumerable<string> tags)
        {
            // Null or empty input returns early and keeps any tags set before, so passing an empty
            // list does not clear them.
            if (tags == null)
            {
                return;
            }

            if (tags.Any() == false)
            {
                return;
            }

            // Tags are joined with a full-width comma, matching the full-width separators used in
            // the combined remark.
            _tagsString = string.Join("，", tags);
        }
        /// <summary>
        /// 获取订单备注,包含附加备注
        /// </summary>
        /// <returns></returns>
        public string GetRemarkWithAdditionalRemark()
        {
            // Parts go in a fixed order (free-order reason, tags, remark, additional remark), and
            // empty parts are skipped so no stray separators appear. For example, tags "A，B",
            // remark "x" and nothing else give "A，B；x"; with nothing set the result is "".
            var tempList = new List<string>();
            if (!string.IsNullOrEmpty(this.FreeOrderReason))
            {
                tempList.Add(this.FreeOrderReason);      
            }
            if (!string.IsNullOrEmpty(_tagsString))
            {
                tempList.Add(_tagsString);
            }
            if (!string.IsNullOrEmpty(this.remark))
            {
                tempList.Add(remark);
            }

            if (!string.IsNullOrEmpty(this.additionalRemark))
            {
                tempList.Add(additionalRemark);
            }

            return string.Join("；", tempList);
        }

        /// <summary>
        /// 在订单备注基础上附加新的备注
        /// </summary>
        /// <param name="remark"></param>
        public void AppendAdditionalRemark(string remark)
        {
            // The first appended remark is stored alone; later ones are joined with a full-width
            // semicolon, so "a" then "b" gives "a；b". An empty remark appended after others still
            // adds a trailing separator.
            if (string.IsNullOrEmpty(this.additionalRemark))
            {
                this.additionalRemark = remark;
            }
            else
            {
                this.additionalRemark = this.additionalRemark + "；" + remark;
            }
        }
        #endregion


        /// <summary>
        /// 整单免税按钮状态
        /// </summary>
        public bool IsDiscountRecommended { get; set; }

        public bool IsFreeDiscountEnabled { get; protected set; } = false;

        public virtual bool SetFreeDiscount(bool enable,bool freeAll, out string msg)
        {
            // Returns false with an empty message, so in the base class free discount cannot be
            // switched on and IsFreeDiscountEnabled stays false.
            msg = string.Empty;
            return false;
        }

        /// <summary>
        /// 免费订单原因
        /// </summary>
        public string FreeOrderReason { get; private set; }

        /// <summary>
        /// 设置免费订单原因
        /// </summary>
        /// <param name="reason"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SetFreeOrderReason(string reason, out string msg)
        {
            msg = string.Empty;

            // Null is stored as an empty string, so FreeOrderReason is never null once this has
            // run, and an empty reason drops out of the combined remark.
            if (string.IsNullOrEmpty(reason))
            {
                reason = string.Empty;
            }

            this.FreeOrderReason = reason;

            return true;
        }

        public virtual decimal GetOrderDiscountBaseOnAmount()
        {

            // Both this and GetOrderAmount return OrderAmount unless overridden, so the base
            // discount is taken from the amount before any other offer.
            return this.OrderAmount;
        }

        public virtual decimal GetOrderAmount()
        {
            return this.OrderAmount;
        }

        public virtual bool PayConfirmation(out string msg)
        {

            // The amount still owed is PayableAmount minus all selected payments. For example,
            // payable 100 with payments of 60 and 40 gives 0 and passes the first check.
            decimal paidAmount = this.PayableAmount - GetPaidAmount(null);
            // A negative PayableAmount is compared by size and change is also subtracted. For
            // example, payable -50 with payments totalling 60 and change 10 gives 50 - 60 - 10 =
            // -20, which is not zero and fails.
            if (this.PayableAmount < 0)
            {
                paidAmount = Math.Abs(this.PayableAmount) - GetPaidAmount(null) - this.ChangeAmount;
            }
            if (paidAmount != 0)
            {
                msg = string.Format(PeltaLin.LocalizeExtensions.Localize("Key_尚未完成支付_待支付金额", "Full", defaultText: "尚未完成支付，待支付金额{0:N2}元!"), paidAmount);
                return false;
            }
            // Even with nothing owed, confirming with no payment selected fails; a zero-amount
            // order still needs a payment entry.
            if (!this.SelectedPayments.Any())
            {
                msg = string.Format(PeltaLin.LocalizeExtensions.Localize("Key_未设置支付方式", "Full", defaultText: "未设置支付方式!"), paidAmount);
                return false;
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 设置当前支付条目金额
        /// </summary>
        /// <param name="payableAmount"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool SetPayableAmount(decimal payableAmount, out string msg)
        {
            msg = string.Empty;
            // Stored as given, with no check against what is already paid; PayConfirmation is
            // where the two are compared.
            this.PayableAmount = payableAmount;
            return true;
        }

        /// <summary>
        /// 设置订单优惠折扣金额
        /// </summary>
        /// <param name="reductionAmount"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool SetReductionAmount(decimal reductionAmount, out string msg)
        {
            msg = string.Empty;
            // Setting a reduction clears any requested order amount and resets OrderDiscount to
            // 100 before storing the reduction.
            this.RequestOrderAmount = null;
            this.OrderDiscount = 100;
            this.ReductionAmount = reductionAmount;
            return true;
        }

        /// <summary>
        /// 获取外部优惠券支付协议的优惠券
        /// </summary>
        /// <returns></returns>
        public virtual bool GetPeltaLinPayCouponInfo(out IEnumerable<PeltaLinPayCoupon> payCoupons)
        {
            // Null with false means no coupons under that protocol in the base class; callers
            // should test the flag before using the list.
            payCoupons = null;
            return false;
        }

        /// <summary>
        /// 支付完成校验会员消费卡可消费金额
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool OnCheckConsume(out string msg)
        {
            // The base class finds no consumption limit to enforce and always passes.
            msg = string.Empty;
            return true;
        }

        public virtual bool CancelThirdCoupon(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 返回订单最终优惠（各种类型优惠详细，对应UI显示折扣明细）
        /// 为空时，前端应该根据 <see cref="PeltaLin.Domain.Objects.PaymentCaculateContext"/>中各个折扣属性数来生成
        /// </summary>
        public virtual List<DiscountCompositeGroup> GetTotalFinalOffset()
        {
            // Null means no breakdown here; the summary above tells the front end to build the
            // display from this class's discount properties instead.
            return null;
        }

        /// <summary>
        /// 获取结算的商品计算结果。
        /// </summary>
        /// <returns></returns>
        public virtual List<V_TicketItem> GetPaymentV_TicketItems()
        {
            return null;
        }

        /// <summary>
        /// Each entry pairs a test with a note; entries are only ever added, so notes from earlier
        /// registrations stay active for this context.
        /// </summary>
        private List<KeyValueItem<Predicate<object>, string>> requestRemarkActions = new List<KeyValueItem<Predicate<object>, string>>();

        public void AddReuqeustAdditionalRemark(Predicate<object> canExecute, string note)
        {
            this.requestRemarkActions.Add(new KeyValueItem<Predicate<object>, string>
            {
                Key = canExecute,
                Value = note
            });
        }

        public bool HaveReuqeustAdditionalRemark(out string note)
        {
            // Tests run in registration order, each receiving this context, and only the first
            // matching note is returned.
            foreach (var item in this.requestRemarkActions)
            {
                if (item.Key.Invoke(this))
                {
                    note = item.Value;
                    return true;
                }
            }
            note = string.Empty;
            return false;
        }

        /// <summary>
        /// 来源单信息
        /// </summary>
        public TicketSourceOrderInfo TicketSourceOrderInfo { get; private set; }

        public virtual bool SetGroupMealInfo(TicketSourceOrderInfo ticketSourceOrderInfo, out string message)
        {
            message = "";
            // A null argument fails with an empty message, unlike the field checks below, which
            // each explain what is missing.
            if (ticketSourceOrderInfo == null) return false;
            // Fields are checked in order (pick-up type, fetch time, contact name, contact phone)
            // and the first one missing is reported.
            if (ticketSourceOrderInfo.pickUpType == null)
            {
                message = PeltaLin.LocalizeExtensions.Localize("请设置取餐方式！");
                return false;
            }
            if (ticketSourceOrderInfo.expectedFetchTime == null)
            {
                message = PeltaLin.LocalizeExtensions.Localize("请设置取餐时间！");
                return false;
            }
            if (string.IsNullOrEmpty(ticketSourceOrderInfo.receiverName))
            {
                message = PeltaLin.LocalizeExtensions.Localize("请设置联系人姓名！");
                return false;
            }
            if (string.IsNullOrEmpty(ticketSourceOrderInfo.receiverPhone))
            {
                message = PeltaLin.LocalizeExtensions.Localize("请设置联系电话！");
                return false;
            }
            //团餐：来源单类型1001
            ticketSourceOrderInfo.sourceOrderType = 1001L;
            // The caller's object is stored by reference only after every check passes, so a
            // failed call keeps any earlier group-meal info. The source type written just above
            // also changes the caller's object.
            this.TicketSourceOrderInfo = ticketSourceOrderInfo;
            return true;
        }
        public virtual bool DeleteGroupMealInfo(out string message)
        {
            message = string.Empty;
            // Clearing always succeeds, even when nothing was set.
            TicketSourceOrderInfo = null;
            return true;
        }

        /// <summary>
        /// 检查并设置品牌编号（如果没有设置过并且开启了单位序列号相关的设置）
        /// </summary>
        /// <param name="ticket"></param>
        public void CheckBrandNumber(Ticket ticket)
        {
            if (ticket == null) return;
            // A non-empty LineUp is never regenerated, so calling this more than once leaves the
            // first number in place.
            if (!string.IsNullOrEmpty(ticket.LineUp)) return;//已经设置过了

            // Hang orders only get a number when BrandNumberRuleType equals "1"; otherwise the
            // method returns and both LineUp and TabletNO stay as they were.
            if (ticket.IsHangOrder == 1)
            {
                var userConfigRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IUserConfigRepository>();
                if (!userConfigRepository.EqualsValue(UserConfigKeys.BrandNumberRuleType, "1")) return;//挂单并且没有按照挂单重新生成单位序列号
            }
            var service = BrandNumberGeneratorFactory.Create();
            // The number comes from the configured generator, using the ticket's Sn.
            var number = service.GenerateBrandNumber(ticket.Sn);
            ticket.LineUp = number;
            if (string.IsNullOrEmpty(ticket.TabletNO) || ticket.IsHangOrder == 1) ticket.TabletNO = number;//这两种情况下，要使用LineUp的值
        }

        /// <summary>
        /// 结账前
        /// </summary>
        /// <returns></returns>
        public abstract bool OnCompletedBefore(out string msg);

        /// <summary>
        /// 改价改量原因必填时自定义改价原因
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool CheckChangeReason(out string msg)
        {
            // The base class has no custom reason requirement and always passes.
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 支付未支付的金额（用于部分支付功能）
        /// </summary>
        public decimal PartialPaidUnpaidAmount { get; private set; }

        /// <summary>
        /// 设置未支付的金额（用于部分支付功能）
        /// </summary>
        /// <param name="amount"></param>
        public virtual void SetPartialPaidUnpaidAmount(decimal amount)
        {
            // Stored as given; this and the two partial-paid setters below do no range checks and
            // do not read each other.
            this.PartialPaidUnpaidAmount = amount;
        }

        /// <summary>
        /// 部分已支付金额（用于部分支付功能）
        /// </summary>
        public decimal PartialPaidAmount { get;private set; }
        /// <summary>
        /// 设置已支付金额（用于部分支付功能）
        /// </summary>
        /// <param name="amount"></param>
        public virtual void SetPartialPaidAmount(decimal amount)
        {
            this.PartialPaidAmount = amount;
        }
        /// <summary>
        /// 部分已支付的原始金额（用于部分支付功能，由于部分支付功能会将购物车金额进行折算，原始金额是保存折算前的金额）
        /// </summary>
        public decimal PartialPaidOriginalAmount { get; private set; }
        /// <summary>
        /// 设置已支付的原始金额（用于部分支付功能，由于部分支付功能会将购物车金额进行折算，原始金额是保存折算前的金额）
        /// </summary>
        /// <param name="amount"></param>
        public virtual void SetPartialPaidOriginalAmount(decimal amount)
        {
            this.PartialPaidOriginalAmount = amount;
        }

        public virtual List<DiscountDisplayItem> GetPaymentDiscountDetails()
        {
            // Both this and DisablePaymentDiscount return a new empty list in the base class, so
            // callers get no discount items and never null.
            return new List<DiscountDisplayItem>();
        }

        public virtual List<DiscountDisplayItem> DisablePaymentDiscount(DiscountDisplayItem discountDisplayItem)
        {
            return new List<DiscountDisplayItem>();
        }
    }
}
