/*
 * Payment calculation context for a ticket refund, reading the order serial number, uid and
 * customer from the refund request model it is given. It collects payment remarks joined with
 * full-width semicolons and derives, from the payment-platform products, a list of distinct combo
 * groups.
 */
namespace PeltaLin.Domain.Objects
{
    using PeltaLin.Domain.Objects;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    internal class TicketRefundPaymentCaculateContext : IPaymentCaculateContext, IRemarkWriteable
    {
        private TicketRefundServiceRequestModel requestModel;

        /// <summary>
        /// The order type is fixed here and has only a private setter, so it cannot change
        /// afterwards.
        /// </summary>
        public TicketRefundPaymentCaculateContext(TicketRefundServiceRequestModel requestModel, int orderType)
        {
            this.requestModel = requestModel;
            this.OrderType = orderType;
        }

        public void AddReuqeustAdditionalRemark(Predicate<object> canExecute, string note)
        {
            throw new NotImplementedException();
        }

        public void AppendAdditionalRemark(string remark)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Stores the first remark as is and appends later ones after "；", e.g. "X" then "Y" gives
        /// "X；Y".
        /// </summary>
        public void AppendPaymentRemarkToTicket(string remark)
        {
            if (string.IsNullOrEmpty(this.PaymentTicketRemark))
            {
                this.PaymentTicketRemark = remark;
            }
            else
            {
                this.PaymentTicketRemark = this.PaymentTicketRemark + "；" + remark;
            }
        }

        /// <summary>
        /// Expects the request model's Ticket to be set; it is read on every call.
        /// </summary>
        public string GetOrderSN()
        {
            return this.requestModel.Ticket.Sn;
        }

        public string GetRemark()
        {
            throw new NotImplementedException();
        }

        public string GetRemarkWithAdditionalRemark()
        {
            throw new NotImplementedException();
        }

        public bool HaveReuqeustAdditionalRemark(out string note)
        {
            throw new NotImplementedException();
        }

        public void SetRemark(string remark)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Read from the request's ticket on each access rather than stored.
        /// </summary>
        public long OrderUId
        {
            get
            {
                return this.requestModel.Ticket.UId;
            }
        }

        public int OrderType { get; private set; }

        /// <summary>
        /// Starts as Refund unless a caller sets another mode.
        /// </summary>
        public PaymentRefundMode PaymentRefundMode { get; set; } = PaymentRefundMode.Refund;

        /// <summary>
        /// Read from the request model on each access and has no setter here.
        /// </summary>
        public Customer Customer
        {
            get
            {
                return this.requestModel.Customer;
            }
        }

        public decimal ChangeAmount { get; set; }

        public string BusinessType { get; set; }

        public string ExtraData { get; set; }

        public string body { get; set; }

        public IEnumerable<PaymentProduct> ProductsForPaymentPlatform { get; set; }

        /// <summary>
        /// Rebuilt as a new list on every read, with one entry per distinct pair of combo group
        /// batch uid and combo group uid. The first product seen for a pair supplies quantity, SKU
        /// code, name and price. For example, products with pairs (1,A), (1,A), (2,A) give two
        /// entries. A null or empty product list gives an empty list.
        /// </summary>
        public IEnumerable<PromotionComboGroupInfo> PackageForPaymentPlatform
        {
            get
            {
                List<PromotionComboGroupInfo> list = new List<PromotionComboGroupInfo>();
                if ((this.ProductsForPaymentPlatform != null) && this.ProductsForPaymentPlatform.Any<PaymentProduct>())
                {
                    foreach (PaymentProduct r in this.ProductsForPaymentPlatform)
                    {
                        // Linear search of the list built so far, so the cost grows with the
                        // square of the product count.
                        if (!list.Exists(new Predicate<PromotionComboGroupInfo>(o => o.promotionComboGroupBatchUid == r.promotionComboGroupBatchUid && o.promotionComboGroupUId == r.promotionComboGroupUId)))
                        {
                            list.Add(new PromotionComboGroupInfo
                            {
                                promotionComboGroupUId = r.promotionComboGroupUId,
                                promotionComboGroupBatchUid = r.promotionComboGroupBatchUid,
                                promotionComboGroupQuantity = r.promotionComboGroupQuantity,
                                thirdPartySkuCode = r.thirdPartySkuCode,
                                promotionComboGroupName = r.promotionComboGroupName,
                                promotionComboGroupPrice = r.promotionComboGroupPrice
                            });
                        }
                    }
                }
                return list;
            }
        }

        private string PaymentTicketRemark { get; set; }
    }
}
