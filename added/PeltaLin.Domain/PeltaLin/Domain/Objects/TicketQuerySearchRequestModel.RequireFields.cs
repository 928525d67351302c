using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public partial class TicketQuerySearchRequestModel
    {
        /// <summary>
        /// The detail blocks the search returns with each ticket (ticket module's remote search).
        /// </summary>
        [JsonProperty("requireFields")]
        public TicketQuerySearchRequireFieldsModel RequireFields { get; set; }
    }
}
