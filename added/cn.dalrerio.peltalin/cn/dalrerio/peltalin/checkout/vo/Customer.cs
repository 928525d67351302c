using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// The customer of the order as the checkout sees it; a new Customer() is the anonymous customer.
    /// </summary>
    [Serializable]
    public class Customer
    {
        public long Uid { get; set; }

        public string CustomerNumber { get; set; }

        public decimal? Point { get; set; }

        public decimal TotalPoint { get; set; }

        public int CustomerCategoryIsPoint { get; set; }

        public string Birthday { get; set; }

        public long CustomerCategoryUid { get; set; }

        public bool EnableDiscount { get; set; } = true;

        public List<CustomerPassProductUsage> CustomerPassProductUsages { get; set; } = new List<CustomerPassProductUsage>();
    }
}
