using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Fields of the ticket search reply the ticket module (063) reads and the models of 061 lack.
    /// </summary>
    public partial class TicketQuerySearchTicketItemModel
    {
        [JsonProperty("auxiliaryUnitQuantity")]
        public AuxiliaryUnitQuantity AuxiliaryUnitQuantity { get; set; }
    }

    public partial class TicketQuerySearchTicketItemPackageModel
    {
        [JsonProperty("ticketItemNextConsumptionReminders")]
        public List<TicketQuerySearchNextConsumptionReminderModel> TicketItemNextConsumptionReminders { get; set; }
    }
}
