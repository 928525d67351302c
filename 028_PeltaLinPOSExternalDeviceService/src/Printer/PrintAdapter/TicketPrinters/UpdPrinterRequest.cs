/*
 * Request body for updating a printer, sent as flat JSON with the keys "sn", "name", "idcode" and
 * "cardno" on top of what XpRequestBase supplies. Each property is a plain wrapper over its
 * backing field, with no checks or defaults. Serialization happens elsewhere, so these attributes
 * set the wire names and the C# member names do not matter to the receiver.
 */
using Newtonsoft.Json;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// 打印机更新
    /// </summary>
    public class UpdPrinterRequest : XpRequestBase
    {
        public UpdPrinterRequest()
        {

        }


        /// <summary>
        /// All four fields start null, because the empty constructor assigns nothing; a caller must
        /// set every value it means to send.
        /// </summary>
        private string sn;
        private string name;
        private string idcode;
        private string cardno;

        /// <summary>
        /// 打印机SN号
        /// </summary>
        [JsonProperty("sn")]
        public string Sn
        {
            get { return sn; }
            set { sn = value; }
        }

        /// <summary>
        /// 打印机名称
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 接口参数
        /// </summary>
        [JsonProperty("idcode")]
        public string Idcode
        {
            get { return idcode; }
            set { idcode = value; }
        }

        /// <summary>
        /// 打印机凭证
        /// </summary>
        [JsonProperty("cardno")]
        public string Cardno
        {
            get { return cardno; }
            set { cardno = value; }
        }
    }
}
