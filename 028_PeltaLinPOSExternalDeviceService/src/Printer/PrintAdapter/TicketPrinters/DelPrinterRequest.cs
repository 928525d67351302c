/*
 * Request body for deleting printers: the serial numbers go into one string array under the JSON
 * key "snlist", added to what XpRequestBase supplies.
 */
using Newtonsoft.Json;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// 设备删除接口
    /// </summary>
    public class DelPrinterRequest : XpRequestBase
    {
        public DelPrinterRequest()
        {

        }

        /// <summary>
        /// Stays null until assigned, since the constructor sets nothing.
        /// </summary>
        private string[] snlist;
        /// <summary>
        /// 设备sn
        /// </summary>
        [JsonProperty("snlist")]
        public string[] Snlist
        {
            get { return snlist; }
            set { snlist = value; }
        }
    }
}
