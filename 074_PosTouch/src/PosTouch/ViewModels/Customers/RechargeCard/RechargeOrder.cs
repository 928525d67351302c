/*
 * Plain data holder for one recharge order: its numeric id, serial number, amount, creation time,
 * remark and the ticket payments recorded against it.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch.ViewModels.Customers.RechargeCard
{
    public class RechargeOrder
    {
        public Int64 OrderUid { get; set; }
        public string OrderSN { get; set; }
        public decimal OrderAmount { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        public IEnumerable<TicketPayment> Paymemts { get; set; }
    }
}
