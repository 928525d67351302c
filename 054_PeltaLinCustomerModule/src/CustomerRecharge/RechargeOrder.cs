/*
 * Plain data holder for one recharge-style order: its identifiers, amount, creation time, remark
 * and ticket payments, the last two written by RechargePayment before completion.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.CustomerModule.CustomerRecharge
{
    public class RechargeOrder
    {
        public long OrderUid { get; set; }

        public string OrderSN { get; set; }

        public decimal OrderAmount { get; set; }

        public DateTime CreateTime { get; set; } 

        public string Remark { get; set; }

        public IEnumerable<TicketPayment> Paymemts { get; set; }
    }
}
