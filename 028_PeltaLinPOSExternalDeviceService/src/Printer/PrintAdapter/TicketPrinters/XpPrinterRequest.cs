/*
 * Request bodies that extend XpRequestBase with one JSON field each, written as "sn" and "orderId"
 * through Newtonsoft.Json property attributes.
 */
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XpPrinterRequest
        : XpRequestBase
    {
        private string sn;

        [JsonProperty("sn")]
        public string Sn
        {
            get { return sn; }
            set { sn = value; }
        }
    }
    public class QueryOrderStateRequest : XpRequestBase
    {
        private string orderId;

        /// <summary>
        /// 三方订单编号，标签机上对应的是机器码，printid。2.2 中的 orderId
        /// </summary>
        [JsonProperty("orderId")]
        public string OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }
    }
}
