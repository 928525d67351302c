/*
 * Request body for adding printers in one call: an array of entries, each holding "sn", "name",
 * "cardno" and "idcode", serialized under the key "items". The item type carries only data and is
 * not derived from XpRequestBase, so only the outer request has the base members.
 */
using Newtonsoft.Json;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// One printer entry; it uses the same four JSON keys as the update request, so the same values
    /// can fill either.
    /// </summary>
    public class XpAddPrinterRequestItem
    { 
        private string sn;
        private string name;
        private string idcode;
        private string cardno;

        [JsonProperty("sn")]
        public string Sn
        {
            get { return sn; }
            set { sn = value; }
        }

        [JsonProperty("name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [JsonProperty("cardno")]
        public string Cardno
        {
            get { return cardno; }
            set { cardno = value; }
        }

        [JsonProperty("idcode")]
        public string Idcode
        {
            get { return idcode; }
            set { idcode = value; }
        }

    }
    public class XpAddPrinterRequest : XpRequestBase
    {
        public XpAddPrinterRequest()
        {

        }

        /// <summary>
        /// Null until set; an empty array and a null array are different values here.
        /// </summary>
        private XpAddPrinterRequestItem[] items;
        [JsonProperty("items")]
        public XpAddPrinterRequestItem[] Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }
    }
}
