/*
 * Request body carrying Sn, Name, Idcode and Cardno on top of XpRequestBase, serialized with
 * Newtonsoft.Json under the lowercase keys sn, name, idcode and cardno.
 */
using Newtonsoft.Json;


namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class UpdPrinterRequest : XpRequestBase
    {
        private string sn;
        private string name;
        private string idcode;
        private string cardno;

        /// <summary>
        /// The JsonProperty names, not the C# property names, appear in the serialized body, so
        /// renaming a property keeps the wire format. A null value is still written unless the
        /// serializer settings say otherwise.
        /// </summary>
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
        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }
        [JsonProperty("idcode")]
        public string Idcode
        {
            get
            {
                return idcode;
            }

            set
            {
                idcode = value;
            }
        }
        [JsonProperty("cardno")]
        public string Cardno
        {
            get
            {
                return cardno;
            }

            set
            {
                cardno = value;
            }
        }
    }
}
