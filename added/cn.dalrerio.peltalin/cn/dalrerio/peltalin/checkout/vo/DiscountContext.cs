using System;
using System.Collections.Generic;
using PosCheckout.cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Everything one discount calculation works on: the basket, the customer and what is
    /// presented (credential), the whole-order request (EntireDiscount/EntirePrice/EntireDeductAmount)
    /// and the rounding and fee settings. SessionId names the calculation so that it can be
    /// stopped (DiscountController.StopBySessionId), which sets IsStopCalculate.
    /// </summary>
    [Serializable]
    public class DiscountContext
    {
        public long SessionId { get; set; }

        public int UserId { get; set; }

        public int RootUserId { get; set; }

        public int PassProductCalMethod { get; set; }

        public SalesType SalesType { get; set; }

        public SalesMode SalesMode { get; set; }

        public DateTime DiscountDate { get; set; } = DateTime.Now;

        public DiscountCredential DiscountCredential { get; set; } = new DiscountCredential();

        public decimal? ServiceFeeRate { get; set; }

        public decimal? TaxFeeRate { get; set; }

        /// <summary>
        /// A fixed rounding amount; when set it is the order's rounding whatever RoundingType says.
        /// </summary>
        public decimal? RoundingMoney { get; set; }

        public string BalanceWipeLimitPayMethods { get; set; }

        public RoundingType RoundingType { get; set; }

        public bool IsShareRounding { get; set; }

        public bool ApplyCustomerPoint { get; set; }

        public bool ApplyPointExchangeMoney { get; set; }

        public bool ApplyPassProduct { get; set; }

        public bool FreeDiscount { get; set; }

        public bool FreeAll { get; set; }

        public BasketItemDiscountMergeType MergeOrSplitType { get; set; }

        public Basket Basket { get; set; } = new Basket();

        /// <summary>
        /// Whole-order discount: the percentage of the money the customer still pays, so 100 (the
        /// default) is full price and 85 takes 15% off (EntireDiscountRule).
        /// </summary>
        public decimal EntireDiscount { get; set; } = 100M;

        /// <summary>
        /// Whole-order price the cashier asked for, instead of a percentage.
        /// </summary>
        public decimal? EntirePrice { get; set; }

        /// <summary>
        /// Whole-order amount to take off, instead of a percentage.
        /// </summary>
        public decimal? EntireDeductAmount { get; set; }

        public ExpectedMatchingRule ExpectedRule { get; set; } = new ExpectedMatchingRule();

        public Customer Customer { get; set; } = new Customer();

        public List<ExpectedCustomerPassProduct> ExpectedCustomerPassProducts { get; set; } = new List<ExpectedCustomerPassProduct>();

        public List<ThirdDiscountRule> ThirdDiscountRules { get; set; }

        public List<ThirdDiscount> ThirdDiscounts { get; set; }

        public List<CustomerPrivilegeLimit> CustomerPrivilegeLimits { get; set; } = new List<CustomerPrivilegeLimit>();

        public List<Paymethod> Paymethods { get; set; } = new List<Paymethod>();

        public List<PromotionLimit> PromotionLimits { get; set; } = new List<PromotionLimit>();

        /// <summary>
        /// Set when the calculation of this context was stopped; its results are then not used.
        /// </summary>
        public bool IsStopCalculate { get; set; }
    }
}
