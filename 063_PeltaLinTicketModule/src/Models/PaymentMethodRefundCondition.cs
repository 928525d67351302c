/*
 * Runs a fixed sequence of payment-based refusals over the source ticket's payments, returning
 * false with a localized message at the first match and true when none match. The refund mode and
 * the ticket's IsWebApiFrom flag decide which checks run: prepaid and times cards for online
 * tickets, prepaid cards and points outside ReturnProduct mode, shopping cards in CancelTicket
 * mode, coupon coverage outside ReturnProduct, and configured new third-party codes outside
 * CancelTicket. Two repositories resolved from the object container at construction supply
 * shopping card costs and payment configuration, and IsSamePaymentMethod matches a payment to a
 * third-party switch.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 支付方式退货条件判断
    /// </summary>
    class PaymentMethodRefundCondition : TicketRefundConditionBase
    {
        /// <summary>
        /// Resolved once per instance at construction; only the cancel-mode shopping card check
        /// uses it.
        /// </summary>
        private ITicketPaymentRepository _ticketPaymentRepository = ObjectsContainer.GetObject<ITicketPaymentRepository>();

        private IPaymentRepository _paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();

        /// <summary>
        /// 执行退货条件判断
        /// 1.多种购物卡不允许退
        /// 2.本地购物卡单据不允许退
        /// 3.多种第三方支付不允许退
        /// </summary>
        /// <param name="request">退货请求</param>
        /// <param name="message">不满足退货条件时的原因</param>
        /// <returns>是否满足退货条件</returns>
        protected override bool CheckCore(TicketRefundServiceRequestModel request, out string message)
        {
            message = string.Empty;

            var mode = request.Mode;

            // IsWebApiFrom equal to 1 marks an online refund, where prepaid cards are refused in
            // every mode; for other tickets they are refused only outside ReturnProduct mode.
            if (request.TicketSource.IsWebApiFrom == 1)//在线退货模式
            {
                // A payment matches by its name or by its code, so a payment with only one of them
                // set is still caught.
                if (request.TicketSourcePayments.Any(o => o.PayMethod == "预付卡" || o.PayMethodCode == (int)PaymentCode.PrepaidCard))
                {
                    message = "预付卡信息不完整，不允许退货！请使用反结账功能或前往原收银设备操作退货！".Localize();
                    return false;
                }
            }
            else if (mode != TicketRefundServiceMode.ReturnProduct)//非退货模式
            {
                if (request.TicketSourcePayments.Any(o => o.PayMethod == "预付卡" || o.PayMethodCode == (int)PaymentCode.PrepaidCard))
                {
                    message = "本单据使用预付卡支付方式，暂不支持退货！".Localize();
                    return false;
                }
            }

            //次卡提示
            if (request.TicketSource.IsWebApiFrom == 1)
            {
                if (request.TicketSourcePayments.Any(o => o.PayMethod == "次卡" || o.PayMethodCode == (int)PaymentCode.TimesCard))
                {
                    message = "次卡信息不完整，不允许退货！请使用反结账功能或前往原收银设备操作退货".Localize();
                    return false;
                }
            }

            //取消订单允许退购物卡
            if (mode == TicketRefundServiceMode.CancelTicket)
            {
                var shoppingCardCosts = this._ticketPaymentRepository.GetShoppingCardCostByTicketUId(request.TicketSourceUid).ToList();

                // Refused when two or more shopping card cost records exist, or when a shopping
                // card payment sits beside any other payment. For example, shopping card plus cash
                // gives Count 2 and fails.
                if (shoppingCardCosts?.Count > 1 || (request.TicketSourcePayments.Any(o => o.PayMethodCode == (int)PaymentCode.ShoppingCard || o.PayMethod == "购物卡") && request.TicketSourcePayments.Count() > 1))
                {
                    if (PosClientContext.IndustryVersion == IndustryVersion.Retail)
                    {
                        message = "本单据使用多种折扣卡支付方式，暂不支持退货！".Localize();
                    }
                    else
                    {
                        message = "本单据使用多种购物卡支付方式，暂不支持退货！".Localize();
                    }

                    return false;
                }

                var userConfigRep = ObjectsContainer.GetObject<IUserConfigRepository>();

                // This is reached with at most one cost record, and even a single record refuses
                // the cancel, so only tickets with no shopping card cost records pass.
                if (shoppingCardCosts?.Count >= 1)
                {
                    if (PosClientContext.IndustryVersion == IndustryVersion.Retail)
                    {
                        message = "本地存在折扣卡，不支持退货！".Localize();
                    }
                    else
                    {
                        message = "本地存在购物卡，不支持退货！".Localize();
                    }
                    return false;
                }
            }

            // Refused when exactly one source payment matches a third-party method and a common
            // coupon payment is also present; zero or two matching third-party payments pass this
            // check.
            var isContainsCoupons = request.TicketSourcePayments.Any(o => o.PayMethodCode == (int)PaymentCode.CommonCoupons);

            var thirdPayMethods = _paymentRepository.GetThirdPayments(true, true);
            // 单据上只有一个第三方支付方式且使用了券
            if (request.TicketSourcePayments
                .Where(o => thirdPayMethods.Any(p => IsSamePaymentMethod(o, p)))
                .ToList().Count == 1 && isContainsCoupons)
            {
                message = "本单据使用多种第三方支付方式，请使用退货模式！".Localize();
                return false;
            }

            // 除退货模式下，不允许会员积分部分退款
            // 会员积分退款涉及到会员操作，结果需根据会员服务返回来决定是否真正退款（因为会员服务可能存在积分已过期的情况）。
            // 在整单取消模式下，本地异常关于会员积分已过期时，会继续本地退款流程，这样可保证确保整单取消时与本地财务数据一致（这里可设计结账的过程）。
            // 部分退时，不支持会员积分支付
            if (mode != TicketRefundServiceMode.ReturnProduct)
            {
                // A null list from the repository becomes empty, so with no configured point codes
                // the check is skipped.
                var customerPointPaySwitches = this._paymentRepository.GetCustomerPointPayments() ?? new List<CustomerPointPaySwitch>();
                if (customerPointPaySwitches.Any())
                {
                    // Switch codes are strings, so each payment's numeric code is compared through
                    // ToString; payments without a code never match.
                    if (request.TicketSourcePayments.Where(o => o.PayMethodCode.HasValue).Any(o => customerPointPaySwitches.Any(target => target.code == o.PayMethodCode.ToString())))
                    {
                        message = "外部会员积分支付不支持部分退！".Localize();
                        return false;
                    }
                }
            }

            if (mode != TicketRefundServiceMode.ReturnProduct)
            {
                // 退完商品，还剩第三方券不传，或少传，导致客户退了部分商品+券钱，帮店家赚了券钱,这样的问题，未找到代码原因，经分析是后台问题，但需要前端设置阻止
                var couponPaySwitches = this._paymentRepository.GetAllCommonCouponPay(true)?.ToList() ?? new List<CouponPaySwitch>();

                if (couponPaySwitches.Any())
                {
                    // True when any payment's code, with a missing code read as 0, equals a
                    // configured coupon code.
                    var isCommonCoupons = request.TicketSourcePayments?.Any(o1 => couponPaySwitches.Any(o2 => (o2.PaymethodCode) == (o1.PayMethodCode ?? 0))) == true;
                    if (isCommonCoupons)
                    {
                        // 这边是直接支付的券，不支持部分退
                        var payment = request.TicketSourcePayments?.Where(o1 => couponPaySwitches.Any(o2 => o2.PaymethodCode == (o1.PayMethodCode ?? 0)) == false)?.Sum(o => o.Amount);
                        var itemTotalAmount = request.TicketItems?.Sum(o => o.RefundTotalAmount) ?? 0;
                        if (itemTotalAmount > (payment ?? 0))
                        {
                            message = "三方券不支持部分退！".Localize();
                            return false;
                        }
                    }
                }
            }

            // 线上配置新三方驱动支持的支付方式，在非取消模式时不支持退款（与其该验证放到新三方支付里做，倒不如放到退款引擎中统一验证可扩展性更好
            var configs = _paymentRepository.GetNewThirdPartyDrivePayConfigs() ?? new List<NewThirdPartyDrivePayConfig>();

            // Applies outside cancel mode, so there a payment using any of these configured codes
            // refuses the refund outright.
            if (mode != TicketRefundServiceMode.CancelTicket && configs.Any() && request.TicketSourcePayments.Any(o => configs.Any(c => c.PaymethodCode == o.PayMethodCode)))
            {
                message = "本单据不支持退货！".Localize();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断是否是相同的支付方式
        /// </summary>
        /// <param name="ticketPayment"></param>
        /// <param name="payMethodSwitch"></param>
        /// <returns></returns>
        private static bool IsSamePaymentMethod(TicketPayment ticketPayment, PayMethodSwitch payMethodSwitch)
        {
            // A null on either side is never a match.
            if (ticketPayment == null || payMethodSwitch == null)
            {
                return false;
            }
            // A code match returns at once; a code mismatch still falls through to the name
            // comparison, which needs both names non-empty and ignores case.
            if (ticketPayment.PayMethodCode.HasValue)
            {
                if (ticketPayment.PayMethodCode.Value == payMethodSwitch.PayMethodCode)
                {
                    return true;
                }
            }

            return string.IsNullOrEmpty(ticketPayment.PayMethod) == false && string.IsNullOrEmpty(payMethodSwitch.PayMethod) == false && string.Equals(payMethodSwitch.PayMethod, ticketPayment.PayMethod, StringComparison.OrdinalIgnoreCase);
        }

    }
}
