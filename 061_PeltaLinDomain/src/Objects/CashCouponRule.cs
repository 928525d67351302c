/*
 * Serializable cash coupon rule holding its name, validity period, cash amount, availability
 * settings, sale settings and created, used and stackable quantities. Settings such as enable,
 * forRShop, forEShop and salable are ints rather than bools. Only avaliableEndTime is nullable, so
 * every other date holds DateTime.MinValue when never set.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CashCouponRule
    {
        public long userId { get; set; }
        public long uid { get; set; }
        public int cashType { get; set; }
        public string name { get; set; }
        public DateTime startDatetime { get; set; }
        public DateTime endDatetime { get; set; }
        public decimal cashAmount { get; set; }
        public int avaliableType { get; set; }
        public DateTime avaliableBeginTime { get; set; }
        public DateTime? avaliableEndTime { get; set; }
        public int avaliableDays { get; set; }
        public int enable { get; set; }
        public string description { get; set; }
        public string defaultImagePath { get; set; }
        public int forRShop { get; set; }
        public int forEShop { get; set; }
        public int salable { get; set; }
        public decimal sellingPrice { get; set; }
        public int createdQuantity { get; set; }
        public int usedQuantity { get; set; }
        public int stackableQuantity { get; set; }
        public int usageLimitInCreated { get; set; }

        public long promotionProductSelectionRuleUid { get; set; }
    }
}
