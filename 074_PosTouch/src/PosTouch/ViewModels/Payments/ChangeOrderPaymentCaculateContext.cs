/*
 * Calculates and submits payment for a change to an existing order, where the new ticket replaces
 * an original ticket held in ChangeOrderInfo. The constructor copies the original's sale guiders
 * and consumed coupons into the context, and the coupon lookup then leaves out any coupon the
 * original already used. BuildTicketPayments starts from the base payments, adds the refund
 * records and the original payments that were not refunded, and gives every entry a fresh UId.
 * SubmitTicket_new reloads the saved new ticket, sends it with the refund payments in one change
 * request, and then marks either the new ticket as abnormal or the original as reversed.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.Payments
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    /// <summary>
    /// 改单订单支付计算上下文
    /// </summary>
    class ChangeOrderPaymentCaculateContext : StoreOrderPaymentCaculateContext
    {
        public ChangeOrderPaymentCaculateContext(V_Ticket shoppingcart, Customer customer, ShoppingcartExternalInfo shoppingcartExternalInfo, ChangeOrderInfo changeOrderInfo) : base(shoppingcart, customer, shoppingcartExternalInfo)
        {
            this.ChangeOrderInfo = changeOrderInfo;
            // Logs the original ticket's serial number as soon as the change info is stored.
            this.WriteInfo("ChangeOrderInfo.OriginalTicketSn", this.ChangeOrderInfo.OriginalTicket.Sn);
            var saleGuiders = changeOrderInfo?.OriginalTicket?.saleGuiderList;
            if (saleGuiders != null && saleGuiders.Any())
            {
                // The selected guider UId passed back through the out parameter is not used here.
                base.SetSaleGuider(saleGuiders, out string select_SalesGuider_uid);
            }

            //优惠券
            var coupons = new List<CouponCost>();
            // Each consumed coupon of the original becomes a CouponCost with its scan code and
            // promotion coupon, so the original's coupons start out selected.
            foreach (var o in changeOrderInfo.ConsumedCouponInfos)
            {
                coupons.Add(new CouponCost()
                {
                    ScanCode = o.CouponCode,
                    PromotionCoupon = o.PromotionCoupon
                });
            }
            this.SelectedCoupons = coupons;
        }


        /// <summary>
        /// 取得可使用的优惠券
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<PromotionCoupon> GetCouponsForConsume()
        {
            // A null cart or a null UsedCoupons list gives an empty list, which is returned
            // unchanged.
            var localCoupons = this.shoppingcart?.UsedCoupons?.ToList() ?? new List<PromotionCoupon>();
            if (!localCoupons.Any())
            {
                return localCoupons;
            }

            //排除原单中的优惠券
            var originalCouponCodes = new HashSet<string>(this.ChangeOrderInfo?.ConsumedCouponInfos?
                                                                                .Where(o => o?.PromotionCoupon != null)?
                                                                                .Select(o => o.PromotionCoupon?.Code ?? o.CouponCode)?
                                                                                .Where(o => !string.IsNullOrEmpty(o)) ?? Enumerable.Empty<string>());
            // Only consumed infos with a PromotionCoupon give a key, using its Code or else the
            // CouponCode; for example, if the original used "A" and the cart uses "A" and "B",
            // only "B" is returned, and coupons that are null or have an empty code are dropped.
            return localCoupons.Where(o => o != null && !string.IsNullOrEmpty(o.Code) && !originalCouponCodes.Contains(o.Code)).ToList();
        }

        public override List<TicketItem> BuildToTicketItems(Ticket t)
        {
            var items = base.BuildToTicketItems(t);
            // Every item gets a new UId, and a null list from the base is returned as null.
            items?.ForEach(o =>
            {
                //避免后续逻辑对UId为0的数据做拆分处理，处理掉赠菜无法独立提交的BUG
                o.UId = UIdGenerator.CreateNew();
            });
            return items;
        }

        protected override List<TicketPayment> BuildTicketPayments()
        {
            var ticketPayments = base.BuildTicketPayments();

            // Payments with this code are removed before the change-order payments are appended.
            ticketPayments = ticketPayments?.Where(o => o.PayMethodCode != -890001)?.ToList();

            //退款记录
            foreach (var o in this.ChangeOrderInfo.PaymentRefundRecords)
            {
                var refund_tp = o.GetPaymentTicketPayment();
                // Only refunds with a positive amount become payment lines; zero or negative
                // amounts are skipped.
                if (refund_tp.Amount > 0)
                {
                    ticketPayments.Add(refund_tp);
                }
            }
            //原单的支付方式
            foreach (var paymentRecord in this.ChangeOrderInfo.PaidPaymentInfos)
            {
                //排除掉已退款
                if (this.ChangeOrderInfo.PaymentRefundRecords != null
                    && this.ChangeOrderInfo.PaymentRefundRecords.Any(o => o.PaymentRecordId == paymentRecord.PaymentRecordId))
                {
                    continue;
                }

                var tp = paymentRecord.GetPaymentTicketPayment();

                ticketPayments.Add(tp);
            }
            //生成ID
            ticketPayments.ForEach(o =>
            {
                o.UId = UIdGenerator.CreateNew();
                o.TicketUId = this.Ticket?.UId ?? 0;
            });
            return ticketPayments;
        }

        //替换原方法，改直接提交订单
        protected override bool SubmitTicket_new(List<Ticket> tickets, out string msg, bool isUsingCustomerPoint = false)
        {
            msg = string.Empty;
            // The checks run in order, and the first failure sets msg, logs it and returns false
            // without calling the service.
            if (tickets == null || tickets.Count == 0)
            {
                msg = "原单据为空！";
                this.WriteInfo("SubmitTicket_new", msg);
                return false;
            }
            if (this.ChangeOrderInfo == null)
            {
                msg = "改单信息为空！";
                this.WriteInfo("SubmitTicket_new", msg);
                return false;
            }
            var newTicket = tickets.FirstOrDefault();
            if (newTicket == null)
            {
                msg = "改单单据为空！";
                this.WriteInfo("SubmitTicket_new", msg);
                return false;
            }
            var _tr = ObjectsContainer.GetObject<ITicketRepository>(false);

            // Items and payments are read back from the repository by the new ticket's UId, not
            // taken from the in-memory objects.
            var ticketItems = _tr.GetTicketItemByTicketId(newTicket.UId);
            var ticketPayments = _tr.GetTicketPaymentByTicketId(newTicket.UId);

            var _ts = ObjectsContainer.GetObject<ITicketServices>(false);
            var ticket = _ts.ConvertTicketToRequest(newTicket, ticketItems.ToList(), ticketPayments.ToList(), isUsingCustomerPoint);
            if (ticket == null)
            {
                msg = "改单单据为空！";
                this.WriteInfo("SubmitTicket_new", msg);
                return false;
            }
            var ticketPayments_Omin = new List<ChangeTicketRequest.TicketPayment>();
            // Every refund record is sent, whatever its amount, using GetRefundTicketPayment
            // rather than the GetPaymentTicketPayment used when the payment lines are built.
            foreach (var o in this.ChangeOrderInfo.PaymentRefundRecords)
            {
                var refund_tp = o.GetRefundTicketPayment();
                ticketPayments_Omin.Add(this.ConvertTicketPayment(refund_tp));
            }
            this.WriteInfo("SubmitTicket_new.ChangeTicket.Call", string.Empty);
            var ticketSubmitState = _ts.ChangeTicket(new ChangeTicketRequest()
            {
                oldTicketUid = this.ChangeOrderInfo.OriginalTicket.UId,//原单UId -必填
                newTicketUid = ticket.uid,//新单UId -必填
                ticketpayments = ticketPayments_Omin,//当新单总金额相比原单减少或不变时，需要将现金、第三方收银方退款记录提交，由云端完成退款 -选填；
                                                     //新单相比原单增加时，只需上传扣除原单后的差额支付单据 -选填；
                ticketAddDto = ticket//新单 -必填
            }, ref msg);
            if (!ticketSubmitState)
            {
                // On failure the new ticket is flagged with the change-order abnormal state and
                // set to incomplete, and the original ticket is left as it is.
                _tr.UpdateTicketAbnormalState(newTicket.UId, (int)TicketAbnormalStates.改单异常);
                _tr.UpdateTicketIsComplete(newTicket.UId, Ticket.NO);
                if (string.IsNullOrWhiteSpace(msg))
                {
                    msg = "改单失败！";
                }
                // A default message is used when the service gives none, and the handling note is
                // always appended.
                msg += "（本次改单处理异常，请根据订单实际情况处理！）";
                this.WriteInfo("SubmitTicket_new.Fail", msg);
            }
            else
            {
                // On success the original ticket is marked as reversed and as reversal-sent, then
                // saved.
                var originalOrder = this.ChangeOrderInfo.OriginalTicket;
                originalOrder.Reversed = Ticket.YES;
                originalOrder.ReveredSentState = Ticket.YES;
                _tr.UpdateTicket(originalOrder);
                this.WriteInfo("SubmitTicket_new.Success", msg);
            }
            return ticketSubmitState;
        }

        private ChangeTicketRequest.TicketPayment ConvertTicketPayment(TicketPayment ticketpayment)
        {
            // A null payment throws, which stops the whole submission.
            if (ticketpayment == null)
                throw new ArgumentException();
            // Five fields are copied into the request payment: method, amount, method code, local
            // order number and payment id.
            var ticketPayment = new ChangeTicketRequest.TicketPayment();
            ticketPayment.payMethod = ticketpayment.PayMethod;
            ticketPayment.amount = ticketpayment.Amount;
            ticketPayment.payMethodCode = ticketpayment.PayMethodCode;
            ticketPayment.localOrderNo = ticketpayment.localOrderNo;
            ticketPayment.paymentId = ticketpayment.PaymentId;
            return ticketPayment;
        }


        public override bool EnableSyncComplete()
        {
            // Always returns true for change-order payments.
            return true;
        }
    }
}
