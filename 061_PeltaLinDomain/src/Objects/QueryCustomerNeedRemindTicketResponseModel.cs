/*
 * One ticket item due for a reminder: who the customer is, which ticket and product, the
 * remindType, and nextconsumptiontime. Both DateTime fields are non-nullable, so a missing value
 * is left as DateTime.MinValue. Field casing varies, as in customeruid and ticketuid.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerNeedRemindTicketResponseModel
    {
        public string customerName { get; set; }
        public string customerNumber { get; set; }
        public long customeruid { get; set; }
        public DateTime datetime { get; set; }
        public int id { get; set; }
        public DateTime nextconsumptiontime { get; set; }
        public string petName { get; set; }
        public string productBarcode { get; set; }
        public long productUid { get; set; }
        public int remindType { get; set; }
        public int ticketItemId { get; set; }
        public string ticketSn { get; set; }
        public long ticketuid { get; set; }
        public long uid { get; set; }
        public int userid { get; set; }
    }
}
