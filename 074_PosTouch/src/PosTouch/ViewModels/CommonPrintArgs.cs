/*
 * Plain data carriers: one holds a print request's action, template text and model, the other its
 * success flag and message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch.ViewModels
{
    public class CommonPrintArgs
    {
        public PrintAction printAction { get; set; }
        public string template { get; set; }
        public PrintModel taskModel { get; set; }
    }

    public class CommonPrintResult
    {
        public bool success { get; set; }
        public string message { get; set; }
    }
}
