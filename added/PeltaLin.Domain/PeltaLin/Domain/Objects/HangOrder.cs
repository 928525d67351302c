using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A parked (hung) order: one row of the hangOrder table, keyed by UId and grouped by MarkNo
    /// (one table or mark can hold several hung orders). Area and table are kept as their uid and
    /// JSON; Data and PaymentInfo are JSON text.
    /// </summary>
    public class HangOrder
    {
        public long UId { get; set; }
        public long CashierUId { get; set; }
        public decimal Discount { get; set; }
        public DateTime Datetime { get; set; }
        public string CustomerNumber { get; set; }
        public string Customer { get; set; }
        public string AreaUId { get; set; }
        public string AreaJson { get; set; }
        public string TableUId { get; set; }
        public string TableJson { get; set; }
        public long MarkNo { get; set; }
        public int PeopleQty { get; set; }
        public decimal TotalAmount { get; set; }
        public string Remark { get; set; }
        public int Sent { get; set; }
        public int Flag { get; set; }
        public int PayFlag { get; set; }
        public string Edition { get; set; }
        public string ByName { get; set; }
        public string CID { get; set; }
        public string WebOrderNO { get; set; }
        public string PaymentInfo { get; set; }
        public string Data { get; set; }
        public List<SaleGuider> saleGuiderList { get; set; }
        public long AppointmentTicketUId { get; set; }
        public long AppointmentUid { get; set; }
        public string pickupStoreName { get; set; }
        public string pickerTel { get; set; }
        public string pickerName { get; set; }
        public decimal Deposit { get; set; }
        public long? SelfServiceOrderId { get; set; }
        public HangOrderType HangOrderType { get; set; }
        public TicketReferFrom ticketReferFrom { get; set; }

        /// <summary>
        /// Item quantity, read only by the temporary-ticket query.
        /// </summary>
        public decimal ProductQty { get; set; }
    }
}
