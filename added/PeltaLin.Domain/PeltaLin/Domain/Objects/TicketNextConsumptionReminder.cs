/*
 * Serializable record of a pet's next-consumption reminder: when it falls due, which pet and
 * product barcode, a reminder type number and a remark.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class TicketNextConsumptionReminder
    {
        public DateTime nextconsumptiontime { get; set; }
        public string petName { get; set; }
        public long petUid { get; set; }
        public int remindType { get; set; }
        public string remark { get; set; }
        public string productBarcode { get; set; }
    }
}
