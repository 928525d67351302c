/*
 * Declares the recharge request event and its arguments: customer, recharge type, privilege card,
 * an optional extra recharge date and order amount, and a success flag.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;

namespace PeltaLin.Domain.Events
{
    public class RequestRechargeArgs : BaseWindowOwner
    {

        public Customer Customer { get; set; }

        public RechargeType RechargeType { get; set; }

        public CustomerPrivilegeCard customerPirvilegeCard { get; set; }

        public DateTime? AdditionalRechargeDateTime { get; set; }

        public decimal? OrderAmount { get; set; }

        /// <summary>
        /// Null until set, which gives it a third state apart from true and false.
        /// </summary>
        public bool? IsRechargeSuccessful { get; set; }
    }

    public class RequestRechargeEvent : BaseEvent<RequestRechargeArgs>
    {
    }
}
