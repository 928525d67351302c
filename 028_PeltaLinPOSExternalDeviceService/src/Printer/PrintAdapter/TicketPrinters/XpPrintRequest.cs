/*
 * Print job request sent as JSON: a target "sn", the "content" to print, and job options, added to
 * what XpRequestBase supplies. Required-looking options such as copies and mode are plain ints
 * with defaults, so they always carry a value. The payment and voice options are nullable, so they
 * can stay unset rather than default to zero. Every property is a plain getter and setter over its
 * field, with no range checks; any value a caller assigns is kept as given.
 */
using Newtonsoft.Json;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XpPrintRequest : XpRequestBase
    {
        public XpPrintRequest()
        {

        }

        private string sn;
        private string content;
        /// <summary>
        /// Defaults to 1, so a request built without setting Copies holds one copy; setting 0 or a
        /// negative number is not rejected here.
        /// </summary>
        private int copies = 1;
        /// <summary>
        /// Defaults to 0; no other value is assigned in this class.
        /// </summary>
        private int mode = 0;
        /// <summary>
        /// Null means never assigned, which stays distinct from an explicit 0 for payType, payMode
        /// and voice.
        /// </summary>
        private int? payType;
        private int? payMode;
        /// <summary>
        /// Held as double, so an amount such as 0.1 is stored as its nearest binary value, not as
        /// an exact decimal.
        /// </summary>
        private double? money;
        private int? voice;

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

        [JsonProperty("content")]
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        [JsonProperty("copies")]
        public int Copies
        {
            get
            {
                return copies;
            }
            set
            {
                copies = value;
            }
        }

        [JsonProperty("mode")]
        public int Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        [JsonProperty("payType")]
        public int? PayType
        {
            get
            {
                return payType;
            }
            set
            {
                payType = value;
            }
        }

        [JsonProperty("payMode")]
        public int? PayMode
        {
            get
            {
                return payMode;
            }
            set
            {
                payMode = value;
            }
        }

        [JsonProperty("money")]
        public double? Money
        {
            get
            {
                return money;
            }
            set
            {
                money = value;
            }
        }

        [JsonProperty("voice")]
        public int? Voice
        {
            get
            {
                return voice;
            }
            set
            {
                voice = value;
            }
        }
    }
}
