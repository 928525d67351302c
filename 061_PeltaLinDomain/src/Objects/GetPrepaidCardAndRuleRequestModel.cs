/*
 * Prepaid card models: one request looks up a card and its rule by card number, another binds a
 * card to a customer using the card password, and PrepaidCardAndRuleInfo carries the lookup
 * result.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryPrepaidCardAndRuleRequestModel : BaseApiModel
    {
        public string cardNumber { get; set; }
    }

    [Serializable]
    public class BindPrepaidCardToCustomerRequestModel : BaseApiModel
    {
        public long customerUid { get; set; }
        public string cardNumber { get; set; }
        public string cardPassword { get; set; }
    }

    /// <summary>
    /// Every field is nullable, so values absent from the response stay null instead of becoming
    /// false or 0.
    /// </summary>
    [Serializable]
    public class PrepaidCardAndRuleInfo
    {
        public bool? requirePassword { get; set; }
        public string cardNumber { get; set; }
        public decimal? cardAmount { get; set; }
        public decimal? depositAmount { get; set; }
        public int? prepaidCardType { get; set; }
        public int? enjoyCustomerDiscount { get; set; }
        public decimal? balance { get; set; }
        public DateTime? beginDateTime { get; set; }
        public DateTime? endDateTime { get; set; }
        public int? status { get; set; }
        public int? enable { get; set; }
    }
}
