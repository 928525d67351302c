/*
 * Takes payments part-way through a Chinese-food table order that stays open for more dishes, and
 * sends each partial payment or refund to the host without closing the order. On construction, and
 * after each successful partial pay or refund, it reloads the already-paid payments and coupon
 * totals for the whole table group into PartialPaidInfo. BuildTicketPayments merges the base
 * class's payments with the table-linked pending payments read from the repository. Partial pay
 * and partial refund both build their request in GetAddPendingOrderPaymentRequestModel. That
 * method drops payments already stored for the group and converts the rest before the request is
 * sent and its reply awaited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.CheckoutManage;
using PeltaLin.Persistence;
using PeltaLin.Domain.Services;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;

namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// 支付上下文
    /// ChineseFoodTable单个订单只加菜不结账,中途结账使用此支付上下文
    /// </summary>
    class PaymentContext_ChineseFood_OnlyPay : PaymentContext_ChineseFood
    {

        /// <summary>
        /// 第三方订单信息
        /// </summary>
        private PosTouch.ShoppingcartExternalInfo shoppingcartExternalInfo;

        /// <summary>
        /// Both fields are set before the refresh runs, and the refresh reads the shoppingcart that
        /// the base constructor received.
        /// </summary>
        public PaymentContext_ChineseFood_OnlyPay(PosTouch._Model.ShoppingcartInstance shoppingcartInstance,
            V_Ticket shoppingcart, PeltaLin.Domain.Objects.Customer customer,
            ShoppingcartExternalInfo shoppingcartExternalInfo)
            : base(shoppingcartInstance, shoppingcart, customer, shoppingcartExternalInfo)
        {
            this.shoppingcartExternalInfo = shoppingcartExternalInfo;
            this.shoppingcartInstance = shoppingcartInstance;

            // Fills PartialPaidInfo at once so already-paid amounts are known when the payment
            // screen opens. If the cart has no main table uid, PartialPaidInfo is left untouched.
            RefreshPaidTicketPaymentsAndCoupons();
        }

        /// <summary>
        /// Overpaying is always allowed in this context, whatever the base class returns.
        /// </summary>
        public override bool? AllowOverPay
        {
            get
            {
                return true;
            }
        }

        private PendingOrderExtend MainPendingOrderExtend { get; set; }

        /// <summary>
        /// Returns false, with both outputs null or the group left null, when the cart is null, has
        /// no main table uid, or the table is not found. On success the group list is never null
        /// and is empty if the repository returns null.
        /// </summary>
        private bool TryGetCurrentTableStatusGroup(out TableStatus currentTableStatus, out List<TableStatus> groupTableStatuses)
        {
            currentTableStatus = null;
            groupTableStatuses = null;

            if (shoppingcart == null)
            {
                return false;
            }

            var pendingOrderRepository = InstanceFactory.Current.GetInstance<IPendingOrderRepository>();
            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
            if (!shoppingcart.MainTableStatusUid.HasValue)
            {
                return false;
            }

            currentTableStatus = tableStatusRepository.GetTableStatusByUid(shoppingcart.MainTableStatusUid.Value);
            if (currentTableStatus == null)
            {
                return false;
            }

            groupTableStatuses = (tableStatusRepository.GetTableStatusByGroupUid(currentTableStatus.GroupUid) ?? new List<TableStatus>()).ToList();
            return true;
        }

        /// <summary>
        /// Keeps only payments attached to a table rather than to a pending order (PendingOrderUid
        /// 0 and TableStatusUid above 0), keeping the first row per Uid. Example: three rows with
        /// Uids 7, 7 and 9 give two payments. A null or empty uid list returns an empty list
        /// without touching the repository.
        /// </summary>
        private List<PendingOrderPayment> GetTableLinkedPendingOrderPayments(IEnumerable<long> tableStatusUids)
        {
            if (tableStatusUids == null || !tableStatusUids.Any())
            {
                return new List<PendingOrderPayment>();
            }

            var pendingOrderRepository = InstanceFactory.Current.GetInstance<IPendingOrderRepository>();
            var tableLinkedPayments = pendingOrderRepository.GetPendingOrderPaymentsByTableStatusUids(tableStatusUids)
                ?? new List<PendingOrderPayment>();

            return tableLinkedPayments
                .Where(o => o != null && o.PendingOrderUid == 0 && o.TableStatusUid > 0)
                .GroupBy(o => o.Uid)
                .Select(g => g.First())
                .ToList();
        }

        /// <summary>
        /// Rebuilds a TicketPayment from a stored table payment under the given order uid.
        /// ReceivedAmount is set equal to Amount, and a null payment gives null.
        /// </summary>
        private TicketPayment ConvertPendingOrderPaymentToTicketPayment(long orderUId, PendingOrderPayment payment)
        {
            if (payment == null)
            {
                return null;
            }

            long paymentId = 0;
            // A PaymentId that does not parse as a long leaves PaymentId at 0.
            long.TryParse(payment.PaymentId, out paymentId);

            PendingOrderPaymentOtherDatas otherDatas = null;
            // Cash-coupon items are read from the OtherDatas JSON only when it is non-empty;
            // otherwise ticketCashCouponPayItems stays null.
            if (!string.IsNullOrEmpty(payment.OtherDatas))
            {
                otherDatas = PeltaLin.Infrastructure.Data.JsonHelper.ToObjectOrDefault<PendingOrderPaymentOtherDatas>(payment.OtherDatas);
            }

            var ticketPayment = new TicketPayment()
            {
                Amount = payment.Amount,
                ReceivedAmount = payment.Amount,
                Change = payment.ChangeAmount,
                PayMethod = payment.PayMethod,
                PayMethodCode = payment.PayMethodCode,
                PaymentId = paymentId,
                UId = payment.Uid,
                TicketUId = orderUId,
                localOrderNo = payment.LocalOrderNo,
                PayMethodName = payment.PayMethodCaption,
                externalOrderNo = payment.ExtenalOrderNo,
                ticketCashCouponPayItems = otherDatas?.ticketCashCouponPayItems?.ToList(), // 现金券支持
            };

            decimal paymentDiscountAmount = 0m;
            // The discount comes from the first third-party coupon info on the cart whose pay
            // method code matches, and it is set only when it is above 0.
            var thirdCouponInfo = shoppingcart?.orderThirdCouponInfos?.FirstOrDefault(T => T.PaymethodCode == payment.PayMethodCode);
            if (thirdCouponInfo != null)
            {
                var couponItem = JsonHelper.ToObjectOrDefault<CommonCouponItem>(thirdCouponInfo.CommonCouponItem);
                if (couponItem != null)
                {
                    paymentDiscountAmount = couponItem.discountAmount;
                }
            }
            if (paymentDiscountAmount > 0m)
            {
                ticketPayment.PaymentDiscountAmount = paymentDiscountAmount;
            }

            // A positive Uidx is carried over as the origin operate-log uid, creating
            // PaymentContent if needed.
            if (payment.Uidx > 0L)
            {
                if (ticketPayment.PaymentContent == null)
                {
                    ticketPayment.PaymentContent = new TicketPaymentContent();
                }
                ticketPayment.PaymentContent.OriginPaymentOperateLogUid = payment.Uidx;
            }

            return ticketPayment;
        }

        /// <summary>
        /// Replaces PartialPaidInfo with a new instance once a main table uid exists. If the table
        /// lookup then fails, PartialPaidInfo stays new and empty.
        /// </summary>
        private void RefreshPaidTicketPaymentsAndCoupons()
        {
            if (shoppingcart == null || !shoppingcart.MainTableStatusUid.HasValue)
            {
                return;
            }
            var mainTableStatusUid = shoppingcart.MainTableStatusUid.Value;
            PartialPaidInfo = new PartialPaidInfo();
            var orderPayments = new List<PendingOrderPayment>();
            var pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
            TableStatus mainTableStatus = tableStatusRepository.GetTableStatusByUid(mainTableStatusUid);
            if (mainTableStatus == null)
            {
                return;
            }
            var tableStatusGroup = tableStatusRepository.GetTableStatusByGroupUid(mainTableStatus.GroupUid) ?? new List<TableStatus>();
            orderPayments = this.GetTableLinkedPendingOrderPayments(tableStatusGroup.Select(T => T.Uid));

            // Coupon data comes only from tables in status 已做账, and a null PendingOrderUid is
            // passed as 0.
            var markedTableStatusGroup = tableStatusGroup
                .Where(T => T.Status == TableInStatus.已做账)
                ?? new List<TableStatus>();
            var thirdCouponInfoRepository = ObjectsContainer.GetObject<IThirdCouponInfoRepository>();
            var orderThirdCouponInfos = thirdCouponInfoRepository.GetByPendingOrderUids(markedTableStatusGroup.Select(T => T.PendingOrderUid ?? 0)) ?? new List<OrderThirdCouponInfo>();
            var orderCouponCosts = thirdCouponInfoRepository.GetPendingOrderCouponCostByPendingOrderUids(markedTableStatusGroup.Select(T => T.PendingOrderUid ?? 0)) ?? new List<PendingOrderCouponCost>();

            // CouponPaidAmount adds two sources. Example: third-party coupon payments of 30 and 20
            // give 50. Coupon costs of 10 and 10 for order 5 and 15 for order 6 count only the
            // first row per order, 10 + 15 = 25, for a total of 75.
            PartialPaidInfo.CouponPaidAmount = 0m;
            if (orderThirdCouponInfos.Count() > 0)
            {
                PartialPaidInfo.OrderThirdCouponInfos = orderThirdCouponInfos;
                var orderPayCoupons = pendingOrderRepository.GetPendingOrderPaymentsByPendingOrerUids(orderThirdCouponInfos.Select(T => T.PendingOrderUid))
                    ?? new List<PendingOrderPaymentForTableDisplay>();
                PartialPaidInfo.CouponPaidAmount += orderPayCoupons.Sum(T => T.Amount);
            }
            if (orderCouponCosts.Count() > 0)
            {
                PartialPaidInfo.PeltalinCouponInfos = orderCouponCosts;
                PartialPaidInfo.CouponPaidAmount += orderCouponCosts
                    .GroupBy(o => o.PendingOrderUid)
                    .Where(o => o.Any())
                    .Select(o => o.First())
                    .Sum(T => T.PaidAmount);
            }

            // The paid or refunded list is built from the table-linked payments of the whole
            // group, not only from marked tables.
            PartialPaidInfo.PaidOrRefundedPaymentInfos = ChineseFoodOrderDataTransfer.ConvertPendingOrderPaymentsToPaidTicketPayments(orderPayments)?.ToList();
        }

        /// <summary>
        /// Starts from the base payments minus those with PayMethodCode -2, then adds each
        /// table-linked payment of the group that is not already in the list. The base list is
        /// returned as filtered when the table group cannot be resolved or there are no stored
        /// payments.
        /// </summary>
        protected override List<TicketPayment> BuildTicketPayments()
        {
            var ticketPayments = base.BuildTicketPayments() ?? new List<TicketPayment>();
            ticketPayments = ticketPayments.Where(o => o.PayMethodCode != -2).ToList();

            TableStatus currentTableStatus;
            List<TableStatus> groupTableStatuses;
            if (!TryGetCurrentTableStatusGroup(out currentTableStatus, out groupTableStatuses))
            {
                return ticketPayments;
            }

            var existingPayments = this.GetTableLinkedPendingOrderPayments(groupTableStatuses.Select(T => T.Uid));

            if (existingPayments == null || existingPayments.Count == 0)
            {
                return ticketPayments;
            }

            foreach (var pendingOrderPayment in existingPayments)
            {
                // A payment already in the list is matched by UId and gets the stored Uidx, even
                // when it is 0, instead of being added a second time.
                var matchedPayment = ticketPayments.FirstOrDefault(T => T.UId == pendingOrderPayment.Uid);
                if (matchedPayment != null)
                {
                    if (matchedPayment.PaymentContent == null)
                    {
                        matchedPayment.PaymentContent = new TicketPaymentContent();
                    }

                    matchedPayment.PaymentContent.OriginPaymentOperateLogUid = pendingOrderPayment.Uidx;
                    continue;
                }

                // Unmatched stored payments are rebuilt under this context's OrderUId and appended
                // after the base payments.
                var ticketPayment = ConvertPendingOrderPaymentToTicketPayment(this.OrderUId, pendingOrderPayment);
                if (ticketPayment != null)
                {
                    ticketPayments.Add(ticketPayment);
                }
            }

            return ticketPayments;
        }

        /// <summary>
        /// The refund record is a copy of the refund payment whose Uidx points at the UId of the
        /// paid payment it reverses. A null paid payment returns false with an empty msg.
        /// </summary>
        public override bool OnCompletedOfPartialRefund(PaidTicketPayment paidTicketPayment, TicketPayment refundTicketPayment, out string msg)
        {
            msg = string.Empty;
            if (paidTicketPayment == null)
            {
                return false;
            }

            var ticketPayment = new PaidTicketPayment(refundTicketPayment)
            {
                Uidx = paidTicketPayment.UId,
            };

            // The refresh and the true return happen only after the host accepts the refund;
            // otherwise false is returned and msg carries its message.
            if (!SaveRefundPaymentsToHost(new List<PaidTicketPayment>() { ticketPayment }, out msg))
            {
                return false;
            }

            RefreshPaidTicketPaymentsAndCoupons();

            return true;
        }

        /// <summary>
        /// Sends every built payment except those with code -2. On success it saves the payment
        /// snapshot and only then reloads PartialPaidInfo. On failure neither step runs and msg
        /// holds the reason.
        /// </summary>
        public override bool OnCompletedOfPartialPay(out string msg)
        {
            msg = string.Empty;

            var paidTicketPayments = new List<PaidTicketPayment>();
            var ticketPayments = BuildTicketPayments();
            foreach (var ticketPayment in ticketPayments)
            {
                if (ticketPayment.PayMethodCode == -2 && ticketPayment.PayMethodCode != null)
                {
                    continue;
                }

                paidTicketPayments.Add(new PaidTicketPayment(ticketPayment));
            }

            if (!SavePaymentsToHost(paidTicketPayments, out msg))
            {
                return false;
            }

            DoSavePaymentSnapshot();
            RefreshPaidTicketPaymentsAndCoupons();

            return true;
        }

        /// <summary>
        /// Uses the same request model as the refund path, but request code 2017 instead of 2018.
        /// It returns false with the builder's message when the request cannot be built.
        /// </summary>
        private bool SavePaymentsToHost(List<PaidTicketPayment> ticketPayments, out string msg)
        {
            msg = string.Empty;

            PeltaLin.HostExtension.Objects.AddPendingOrderPaymentRequestModel requestModel = null;
            if (!GetAddPendingOrderPaymentRequestModel(ticketPayments, out requestModel, out msg))
            {
                return false;
            }

            return BaseClientAction.SendAndWaitResponse(2017, requestModel, out msg);
        }

        /// <summary>
        /// Same as SavePaymentsToHost except for request code 2018.
        /// </summary>
        private bool SaveRefundPaymentsToHost(List<PaidTicketPayment> ticketPayments, out string msg)
        {
            msg = string.Empty;

            PeltaLin.HostExtension.Objects.AddPendingOrderPaymentRequestModel requestModel = null;
            if (!GetAddPendingOrderPaymentRequestModel(ticketPayments, out requestModel, out msg))
            {
                return false;
            }

            return BaseClientAction.SendAndWaitResponse(2018, requestModel, out msg);
        }

        /// <summary>
        /// Checks run in this order: null list, missing table, table with a MarkNo, nothing new to
        /// save, and failed conversion. Each check sets a localized msg and returns false.
        /// </summary>
        private bool GetAddPendingOrderPaymentRequestModel(List<PaidTicketPayment> ticketPayments, out AddPendingOrderPaymentRequestModel requestModel, out string msg)
        {
            requestModel = null;
            msg = string.Empty;

            if (ticketPayments == null)
            {
                msg = "传入支付方式不能为空！".Localize();
                return false;
            }

            var tableStatusRepository = InstanceFactory.Current.GetInstance<ITableStatusRepository>();
            // A cart without a main table uid looks up uid 0.
            var tableStatus = tableStatusRepository.GetTableStatusByUid(this.shoppingcart.MainTableStatusUid ?? 0);
            if (tableStatus == null)
            {
                msg = "桌台数据不能为空！".Localize();
                return false;
            }

            // A non-empty MarkNo rejects the request, and the message points the user to normal
            // checkout.
            if (!string.IsNullOrEmpty(tableStatus.MarkNo))
            {
                msg = "联台不支持多次付，请使用结账收款！".Localize();
                return false;
            }

            var pendingOrderRepository = InstanceFactory.Current.GetInstance<IPendingOrderRepository>();
            var pendingOrder = pendingOrderRepository.GetPendinOrderByTableStatusUid(tableStatus.Uid)?.Order;
            // A customer with UId above 0 is written onto the fetched table status and pending
            // order, so the request sends them with that customer.
            if (this.Customer != null && this.Customer.UId > 0)
            {
                if (tableStatus.CustomerUid != this.Customer.UId)
                {
                    tableStatus.CustomerUid = this.Customer.UId;
                }

                if (pendingOrder != null && pendingOrder.CustomerUid != this.Customer.UId)
                {
                    pendingOrder.CustomerUid = this.Customer.UId;
                }
            }
            var tableStatusGroup = tableStatusRepository.GetTableStatusByGroupUid(tableStatus.GroupUid) ?? new List<TableStatus>();
            var allPayments = this.GetTableLinkedPendingOrderPayments(tableStatusGroup.Select(T => T.Uid));
            // The payments already stored are those of every pending order extend in the group
            // plus the table-linked ones, with one per Uid. Because of Concat order, the
            // pending-order copy wins when both exist.
            var existingPayments = (pendingOrderRepository
                .GetPendinOrderExtendByTableStatusGroupUid(tableStatus.GroupUid) ?? new List<PendingOrderExtend>())
                .Where(T => T?.Payments != null)
                .SelectMany(T => T.Payments)
                .Concat(allPayments ?? new List<PendingOrderPayment>())
                .Where(T => T != null)
                .GroupBy(T => T.Uid)
                .Select(T => T.First())
                .ToList();

            // Payments already among the stored ones are filtered out; if none remain, nothing is
            // sent.
            var transferPayments = PeltaLin.Domain.Services.TableLinkedPendingOrderPaymentConverter
                .FilterTicketPaymentsForTableLinkedSave(ticketPayments, existingPayments)
                ?.ToList();

            if (transferPayments == null || transferPayments.Count == 0)
            {
                msg = "没有需要保存的多次付支付方式！".Localize();
                return false;
            }

            // The conversion gets the main table uid and the group's table-linked payments; a null
            // result aborts the request.
            var pendingOrderPayments = ChineseFoodOrderDataTransfer.ConvertTicketPaymentsToPendingOrderPayments(tableStatus.Uid, transferPayments, allPayments);
            if (pendingOrderPayments == null)
            {
                msg = "支付方式转换失败！".Localize();
                return false;
            }

            requestModel = new AddPendingOrderPaymentRequestModel()
            {
                TableStatus = tableStatus,
                OrderPayments = pendingOrderPayments.ToList()
            };

            // The order is attached only when a pending order exists for the main table.
            if (pendingOrder != null)
            {
                requestModel.Order = pendingOrder;
            }

            return true;
        }

        /// <summary>
        /// Coupon refunds are always allowed here, for any pending order uid.
        /// </summary>
        public override bool CheckRefundCouponEnable() => true;

        public override bool CheckRefundCouponItemEnable(long pendingOrderUid) => true;
    }
}
