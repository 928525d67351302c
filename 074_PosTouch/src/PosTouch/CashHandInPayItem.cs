/*
 * Plain serializable record of one cash pay-in: when it happened, which cashier, the amount and
 * pay method, and two order numbers.
 */
using System;

namespace PosTouch
{
    /// <summary>
    /// The Serializable attribute lets .NET serializers that require it include instances.
    /// </summary>
    [Serializable]
    class CashHandInPayItem
    {
        public long uid { get; set; }
        public DateTime payDateTime { get; set; }
        public long cashierUid { get; set; }
        public decimal payInAmount { get; set; }
        public int paymethodCode { get; set; }
        public string externalOrderNo { get; set; }
        public string localOrderNo { get; set; }
    }
}
