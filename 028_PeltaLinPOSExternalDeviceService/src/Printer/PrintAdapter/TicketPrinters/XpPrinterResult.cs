/*
 * Holds the result of a printer operation as three string lists read from the JSON keys "success",
 * "fail" and "failMsg". The constructor starts all three as empty lists, so code reading a result
 * that never had them filled gets empty lists instead of null. Each setter replaces the whole
 * list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class XpPrinterResult
    {
        private List<string> success;
        private List<string> fail;
        private List<string> failMsg;

        /// <summary>
        /// Filling every list up front means a response that leaves out a key still yields an empty
        /// list for it.
        /// </summary>
        public XpPrinterResult()
        {
            Success = new List<string>();
            Fail = new List<string>();
            FailMsg = new List<string>();
        }
        /// <summary>
        /// Assigning null through this setter replaces the empty list, so callers cannot count on a
        /// non-null value after that.
        /// </summary>
        [JsonProperty("success")]
        public List<string> Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }
        [JsonProperty("fail")]
        public List<string> Fail
        {
            get
            {
                return fail;
            }
            set
            {
                fail = value;
            }
        }
        [JsonProperty("failMsg")]
        public List<string> FailMsg
        {
            get
            {
                return failMsg;
            }
            set
            {
                failMsg = value;
            }
        }
    }
}
