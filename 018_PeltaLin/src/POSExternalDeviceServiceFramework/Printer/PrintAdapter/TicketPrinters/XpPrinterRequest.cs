/*
 * Request body that adds a single Sn value, written as JSON key sn, to the fields of
 * XpRequestBase.
 */
using Newtonsoft.Json;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XpPrinterRequest : XpRequestBase
    {
        private string sn;

        [JsonProperty("sn")]
        public string Sn
        {
            get
            {
                return sn;
            }

            set
            {
                sn = value;
            }
        }
    }
}
