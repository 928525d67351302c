using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A payment of the order: payment code, amount, and the part of it already paid (kept out of wipe-zero).
    /// </summary>
    [Serializable]
    public class Paymethod
    {
        public int Code { get; set; }

        public decimal Amount { get; set; }

        public decimal PaidAmount { get; set; }
    }
}
