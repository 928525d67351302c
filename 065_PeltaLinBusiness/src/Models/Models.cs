/*
 * Plain data shapes for the HTTP layer: the print request body, the success and failure envelopes
 * that BaseController returns, and the text/value pairs used for option lists.
 */
using PeltaLin.Model;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.Business.Models
{
    public class PrintRequestModel
    {
        public string printerName { get; set; }
        public PrintAction printAction { get; set; }
        public int printCounter { get; set; }
        public PeltaLin.Domain.Objects.WebLabelPrinterSpec labelSpec { get; set; }
        public string template { get; set; }
        public PeltaLin.Domain.Objects.PrintModel taskModel { get; set; }

    }
    public class SuccessResposeWrapper
    {
        /// <summary>
        /// The getter always returns true and the setter discards its value, so deserialising
        /// cannot change the flag. FailResponseWrapper does the same with false.
        /// </summary>
        public bool success { get { return true; } set { } }
        public object result { get; set; }
    }

    public class FailResponseWrapper
    {
        public bool success { get { return false; } set { } }
        public string errorMessage { get; set; }
    }

    public class TextValue
    {
        public string text { get; set; }
        public object value { get; set; }
    }

}
