using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Tickets
{
    /// <summary>
    /// Request to change a ticket's payments, table count or remark; it carries both uid and
    /// ticketUid.
    /// </summary>
    public class UpdateTicketRequestModel : BaseApiModel
    {
        /// <summary>
        /// 用户操作的ticket UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 操作人的cashieruid，作废要有
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 小票的付款信息
        /// </summary>
        public List<UpdateTicketPayment> ticketPayments;

        /// <summary>
        /// A separate ticket id sent next to uid.
        /// </summary>
        public long ticketUid { get; set; }
        /// <summary>
        /// 就餐人数
        /// </summary>
        public int peopleNum { get; set; }
        /// <summary>
        /// 桌位/交易等其他备注
        /// </summary>
        public string ticketRemark { get; set; }
    }

    public class UpdateTicketPayment
    {
        /// <summary>
        /// Kept locally for matching payments and left out of the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public long TicketPaymentUid { get; set; }

        /// <summary>
        /// 老支付类型
        /// </summary>
        public int oldPaymentCode { get; set; }

        /// <summary>
        /// 老支付金额
        /// </summary>
        public decimal oldPayAmount { get; set; }

        /// <summary>
        /// Display only; the server gets newPaymentCode alone.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string newPayMethod { get; set; }

        /// <summary>
        /// 改变后支付方式code
        /// </summary>
        public int newPaymentCode { get; set; }
    }
}
