/*
 * Request body that adds an order ID, serialized under the JSON key orderId, to the fields of
 * XpRequestBase.
 */
using Newtonsoft.Json;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class QueryOrderStateRequest : XpRequestBase
    {
        private string orderId;

        [JsonProperty("orderId")]
        public string OrderId
        {
            get
            {
                return orderId;
            }

            set
            {
                orderId = value;
            }
        }
    }
}
