/*
 * Decides whether the change-ticket action is shown and enabled for a ticket and, when it runs,
 * checks the ticket before raising a ChangeOrderEvent for handlers to carry out the change.
 * ExecuteCore runs Check inside a loading window. Check works through a fixed chain of checks and
 * stops at the first one that fails, leaving a localized message for the alert. The checks read
 * the Ticket, TicketItems and TicketPayments properties from the base class, and the local tests
 * come before the repository and service calls. Each step writes a tagged log entry through
 * WriteChangeTicketLog and WriteInfoLog, keyed by the ticket serial number.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.Models;
using cn.dalrerio.peltalin.checkout.vo;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 改单
    /// </summary>
    internal class ChangeTicketViewModel : TicketOperationViewModel
    {
        /// <summary>
        /// 检测是否可执行
        /// </summary>
        protected override bool CanExecuteOperation(TicketViewModel3 ticket, out string message)
        {
            // The base check runs first and sets the message. A reversed or refunded ticket is
            // then refused without replacing that message.
            if (!base.CanExecuteOperation(ticket, out message))
                return false;
            if (ticket.Reversed || ticket.Refunded)
                return false;
            return true;
        }

        /// <summary>
        /// 检测菜单是否可见
        /// </summary>
        protected override bool CanVisibleOperation(TicketViewModel3 ticket)
        {
            // The menu entry appears only when the base allows it and the EnableChangeTicket user
            // setting is exactly "1". Any other value, including a missing one, hides it.
            return base.CanVisibleOperation(ticket) &&
                 ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.EnableChangeTicket, "1");
        }

        /// <summary>
        /// The checks run in a fixed order and the first one that fails returns false. The cheap
        /// in-memory tests run before the coupon query, the deposit lookup and the
        /// ChangeTicketValid service call, so a ticket rejected early never reaches those calls.
        /// </summary>
        private bool Check(Ticket ticket, out string message)
        {
            message = string.Empty;
            // Null item or payment collections are logged as a count of 0.
            WriteChangeTicketLog("Check.Start", $"Items:{TicketItems?.Count() ?? 0},Payments:{TicketPayments?.Count() ?? 0},PaymentSummary:{GetTicketPaymentSummary(TicketPayments)}");

            if (HasWholeOrderDiscountForbidChange(ticket))
            {
                message = "发生过整单改价、整单折扣、整单立减或免单的单据不允许执行改单".Localize();
                WriteChangeTicketLog("Check.Fail", message);
                return false;
            }

            if (HasCustomerPrivilegeCard(ticket))
            {
                message = "使用过权益卡的单据不允许执行改单".Localize();
                WriteChangeTicketLog("Check.Fail", message);
                return false;
            }

            if (HasCustomerPointExchange(TicketItems))
            {
                message = "使用过积分抵现或积分兑换商品的单据不允许执行改单".Localize();
                WriteChangeTicketLog("Check.Fail", message);
                return false;
            }

            if (HasExternalDevicePayment(TicketPayments))
            {
                message = "使用过外部设备支付的单据不允许执行改单".Localize();
                WriteChangeTicketLog("Check.Fail.Payment", message);
                return false;
            }

            if (HasPassPayment(TicketPayments))
            {
                message = "使用过次卡支付的单据不允许执行改单".Localize();
                WriteChangeTicketLog("Check.Fail.Payment", message);
                return false;
            }

            if (HasCreditPayment(TicketPayments))
            {
                message = "使用过挂账支付的单据不允许执行改单".Localize();
                WriteChangeTicketLog("Check.Fail.Payment", message);
                return false;
            }

            if (HasUnsupportedOriginalPayment(TicketPayments))
            {
                message = "原单支付方式仅支持现金、自定义支付、主扫和被扫的单据执行改单".Localize();
                WriteChangeTicketLog("Check.Fail.Payment", message);
                return false;
            }

            // CheckCouponUsed writes its own message, so none is set here.
            if (!CheckCouponUsed(ticket, TicketPayments, out message))
            {
                WriteChangeTicketLog("Check.Fail.Coupon", message);
                return false;
            }

            if (HasDepositProduct(Ticket))
            {
                message = "寄存单据不允许改单！".Localize();
                WriteChangeTicketLog("Check.Fail", message);
                return false;
            }

            if (ticket.AppointmentUid != 0)
            {
                message = "预订单不支持改单！".Localize();
                WriteChangeTicketLog("Check.Fail", message);
                return false;
            }

            var ticketServices = ObjectsContainer.GetObject<ITicketServices>();
            WriteChangeTicketLog("Check.ChangeTicketValid", "Call");
            // The service may write its rejection reason into message through the ref parameter,
            // and ExecuteCore then shows that reason.
            if (!ticketServices.ChangeTicketValid(new ChangeTicketValidRequest
            {
                ticketUid = ticket.UId,
            }, ref message))
            {
                WriteChangeTicketLog("Check.ChangeTicketValid.Fail", message);
                return false;
            }

            WriteChangeTicketLog("Check.Success", "改单校验通过");
            return true;
        }

        /// <summary>
        /// Asks the repository about a one-element list holding this ticket's UId. A null reply
        /// counts as empty, so the result is true only when the returned UIds include this ticket.
        /// </summary>
        private bool HasDepositProduct(Ticket ticket)
        {
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
            var soldSps = new List<long>() { ticket.UId };
            var hasSp = ticketRepository.GetDepositedTicketUids(soldSps) ?? new List<long>();
            if (hasSp.Contains(ticket.UId))
                return true;
            return false;
        }

        private bool HasCustomerPrivilegeCard(Ticket ticket)
        {
            // A null ticket or a null discountDetails list yields false.
            if (ticket?.discountDetails?.Any(o => o.customerPrivilegeCardItemId.HasValue) == true)
                return true;
            return false;
        }

        private bool HasCustomerPointExchange(IEnumerable<TicketItem> ticketItems)
        {
            if (ticketItems == null)
                return false;
            // The exchange discount kinds are matched by their enum names as strings.
            var exchangeMoney = cn.dalrerio.peltalin.checkout.vo.DiscountType.ExchangeMoney.ToString();
            var exchangeProduct = cn.dalrerio.peltalin.checkout.vo.DiscountType.ExchangeProduct.ToString();

            // An item matches when its DiscountTypes, or the discountType of any of its
            // discountDetails, contains either name. Null items and null fields count as no match.
            return ticketItems.Any(o => o?.DiscountTypes?.Contains(exchangeMoney) == true ||
                                    o?.DiscountTypes?.Contains(exchangeProduct) == true ||
                                    o?.discountDetails?.Any(d => d?.discountType?.Contains(exchangeMoney) == true ||
                                                                 d?.discountType?.Contains(exchangeProduct) == true) == true);
        }

        private bool HasUnsupportedOriginalPayment(IEnumerable<TicketPayment> ticketPayments)
        {
            if (ticketPayments == null)
                return false;

            // Payments with code 3 are left out before the allowed-method test.
            ticketPayments = ticketPayments.Where(o => o.PayMethodCode != 3).ToList();
            var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
            // If the repository returns null, the switch list is empty, so every remaining payment
            // counts as unsupported. With no remaining payments the result is false.
            var payMethodSwitches = paymentRepository.GetAllPayments(true, true, true)?.ToList() ?? new List<PayMethodSwitch>();
            return ticketPayments.Any(o => !IsAllowedChangeOrderPayment(o, payMethodSwitches));
        }

        /// <summary>
        /// A null payment, a payment without a code, or a code with no matching switch is not
        /// allowed. Cash and CustomPay are allowed. UnionPay is allowed only in the PosScanCode or
        /// CustomerScanCode third-pay modes. Every other type is refused.
        /// </summary>
        private bool IsAllowedChangeOrderPayment(TicketPayment ticketPayment, List<PayMethodSwitch> payMethodSwitches)
        {
            if (ticketPayment == null)
                return false;

            PayMethodSwitch payMethod = null;
            if (ticketPayment.PayMethodCode.HasValue)
                payMethod = payMethodSwitches?.FirstOrDefault(o => o.PayMethodCode == ticketPayment.PayMethodCode.Value);

            if (payMethod == null)
                return false;

            if (payMethod.PayMethodType == PayMethodType.Cash ||
                payMethod.PayMethodType == PayMethodType.CustomPay)
                return true;

            if (payMethod.PayMethodType == PayMethodType.UnionPay)
            {
                var thirdPayMode = payMethod.GetThirdPayMode();
                return thirdPayMode == ThirdPayMode.PosScanCode ||
                       thirdPayMode == ThirdPayMode.CustomerScanCode;
            }

            return false;
        }

        private bool HasExternalDevicePayment(IEnumerable<TicketPayment> ticketPayments)
        {
            if (ticketPayments == null)
                return false;
            foreach (var ticketPayment in ticketPayments)
            {
                // The first payment made through a union device decides the result, and later
                // payments are not examined. For example, if that payment has code 3 and no
                // PayDeviceResult, the method returns false even when a later device payment would
                // have returned true.
                if (ticketPayment.IsPayByUnionDevice())
                {
                    if (ticketPayment.PayMethodCode == 3 &&
                        ticketPayment.PayDeviceResult == null)
                        return false;
                    return true;
                }
            }

            return false;
        }

        private bool HasCreditPayment(IEnumerable<TicketPayment> ticketPayments)
        {
            int CreditPaymentCode = -700;
            if (ticketPayments == null)
                return false;
            // Only a payment with code -700 counts. Null entries are skipped.
            return ticketPayments.Any(o => o != null && o.PayMethodCode == CreditPaymentCode);
        }

        private bool HasPassPayment(IEnumerable<TicketPayment> ticketPayments)
        {
            int PassPayMethodCode = 4;
            if (ticketPayments == null)
                return false;

            // A payment matches by code 4, or when its PayMethod or PayMethodName equals "次卡". The
            // && binds before the ||, and the null-conditional operators keep null entries from
            // matching.
            return ticketPayments.Any(o =>
                o != null && o.PayMethodCode == PassPayMethodCode ||
                o?.PayMethod == "次卡" ||
                o?.PayMethodName == "次卡");
        }

        /// <summary>
        /// Coupon use is looked for in three places, in this order: coupons recorded on the ticket,
        /// payments whose method is a common coupon payment, and the third-party coupon service.
        /// Only the last one makes a remote call.
        /// </summary>
        private bool CheckCouponUsed(Ticket ticket, IEnumerable<TicketPayment> ticketPayments, out string message)
        {
            message = string.Empty;

            if (ticket?.UsedCoupons?.Any() == true)
            {
                message = "使用过券的单据不允许执行改单".Localize();
                return false;
            }

            if (HasCommonCouponPayment(ticketPayments))
            {
                message = "使用过券的单据不允许执行改单".Localize();
                return false;
            }

            if (!CheckThirdCouponUsed(ticket, out message))
                return false;

            return true;
        }

        private bool HasCommonCouponPayment(IEnumerable<TicketPayment> ticketPayments)
        {
            if (ticketPayments == null)
                return false;

            var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
            var couponPaySwitches = paymentRepository.GetAllCommonCouponPay(true)?.ToList() ?? new List<CouponPaySwitch>();
            // A payment counts as a coupon payment when its code equals the PaymethodCode of any
            // common coupon pay switch. An empty switch list yields false.
            return ticketPayments.Any(o =>
                couponPaySwitches.Any(p => p.PaymethodCode == o.PayMethodCode));
        }

        private bool CheckThirdCouponUsed(Ticket ticket, out string message)
        {
            message = string.Empty;
            // A null ticket passes without a query.
            if (ticket == null)
                return true;

            var ticketUserId = ObjectsContainer.GetObject<IOwnerRepository>().Get()?.UserId;
            // The query sends the ticket UId as a string together with the current owner's UserId,
            // which is null when no owner is found.
            var checkResult = ObjectsContainer.GetObject<IThirdCouponServices>().QueryCouponInfo(new QueryPeltalinCouponInfoRequest
            {
                ticketUid = ticket.UId.ToString(),
                ticketUserId = ticketUserId
            }, ref message);
            // A null reply is treated as a failure. The service's own message is kept, and the
            // generic retry text is used only when the service left the message empty.
            if (checkResult == null)
            {
                if (string.IsNullOrEmpty(message))
                    message = "校验券信息失败，请稍后重试".Localize();
                return false;
            }
            // Either a positive totalCount or any returned record marks the ticket as having used
            // coupons.
            if (checkResult.totalCount > 0 || checkResult.Data?.Any() == true)
            {
                message = "使用过券的单据不允许执行改单".Localize();
                return false;
            }

            return true;
        }

        private bool HasWholeOrderDiscountForbidChange(Ticket ticket)
        {
            var list = ticket?.discountDetails;
            if (list == null || list.Count == 0)
                return false;

            // Null details are skipped. Any detail whose activityType is one of the four
            // whole-order types blocks the change.
            return list.Any(o => o != null && 
                    (o.activityType == (int)ActivityType.WholeOrderChange ||
                     o.activityType == (int)ActivityType.WholeOrderDiscount ||
                     o.activityType == (int)ActivityType.WholeOrderPrivilege ||
                     o.activityType == (int)ActivityType.WholeOrderZero));
        }

        protected override bool ExecuteCore()
        {
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ChangeInventory, 1);
            var ticket = Ticket;
            // The items and payments are copied into lists, so the event sees non-null collections
            // even when the properties are null.
            var ticketItems = TicketItems?.ToList() ?? new List<TicketItem>();
            var ticketPayments = TicketPayments?.ToList() ?? new List<TicketPayment>();
            var message = string.Empty;
            // LoadingWindow's result is compared with true, so a false or null outcome both fall
            // through to the failure alert below.
            if (MessageController.LoadingWindow("校验中...".Localize(), () => Check(ticket, out message)) == true)
            {
                // Check has already rejected tickets that used coupons, so the consumed-coupon
                // list passed on is empty.
                List<ChangeOrderConsumedCouponInfo> coupons = new List<ChangeOrderConsumedCouponInfo>();

                var changeOrderInfo = new ChangeOrderInfo(ticket, ticketPayments, coupons); ;
                ChangeOrderEventArgs changeOrderEventArgs = new ChangeOrderEventArgs
                {
                    Ticket = ticket,
                    TicketItems = ticketItems,
                    ChangeOrderInfo = changeOrderInfo
                };
                ChangeOrderEvent.Current.RaiseEvent(changeOrderEventArgs);
                // A handler has to set Success to true. If no handler sets it, the null value
                // counts as failure.
                var result = changeOrderEventArgs.Success ?? false;
                // A failed change raises an alert only when the handler supplied a message.
                // Otherwise it fails silently.
                if (!result && !string.IsNullOrEmpty(changeOrderEventArgs.Message))
                    MessageController.Alert(changeOrderEventArgs.Message);
                return result;
            }

            // If Check failed without giving a reason, a generic change-failed message is shown
            // instead.
            if (string.IsNullOrEmpty(message))
                message = "改单失败！".Localize();
            MessageController?.Alert(message);
            return false;
        }

        private void WriteChangeTicketLog(string tag, string message)
        {
            // The tag is written in square brackets in front of the text, for example
            // "[Check.Fail] ...", and a null text becomes empty.
            WriteInfoLog($"[{tag}] {message ?? string.Empty}");
        }

        private string GetTicketPaymentSummary(IEnumerable<TicketPayment> ticketPayments)
        {
            var payments = ticketPayments?.ToList() ?? new List<TicketPayment>();
            if (!payments.Any())
                return string.Empty;

            // Each payment appears as "(name(code):amount)", using PayMethod when PayMethodName is
            // null, and the entries are joined with "|". For example, a payment named X with code
            // 7 and amount 12.5 gives "(X(7):12.5)".
            return string.Join("|", payments.Select(o => $"({o?.PayMethodName ?? o?.PayMethod}({o?.PayMethodCode}):{o?.Amount})"));
        }

        protected override void WriteInfoLog(string message)
        {
            // Empty messages are not logged. Every entry carries the ticket serial number (null
            // when there is no ticket) and the 改单 description tag.
            if (string.IsNullOrEmpty(message))
                return;

            Logger.Info(LogBuilder.Create(Ticket?.Sn)
                .AddDescriptionTag("改单")
                .AddMessage(message ?? string.Empty));
        }
    }
}
