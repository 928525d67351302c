/*
 * Data shapes for a cloud printer service: a generic reply wrapper with message, code, payload and
 * server time, an item for adding a printer, and add and delete results that split serial numbers
 * into ok and no lists.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class FeieResult<T>
    {
        public string msg { get; set; }
        public int ret { get; set; }
        /// <summary>
        /// Success means ret is exactly 0; any other code, negative ones included, counts as a
        /// failure.
        /// </summary>
        public bool IsSuccess { get { return ret == 0; } }
        public T data { get; set; }
        public int serverExecutedTime { get; set; }
    }

    public class FeieAddPrinterRequestItem
    {
        public string Sn { get; set; }
        public string Key { get; set; }
        public string Remark { get; set; }
        public string PhoneNo { get; set; }
    }

    public class FeieAddPrinterResultData
    {
        public string[] ok { get; set; }
        public string[] no { get; set; }
        public FeieAddPrinterResultNoGuide[] noGuide { get; set; }
    }

    public class FeieAddPrinterResultNoGuide
    {
        public string sn { get; set; }
        public string imgUrl { get; set; }
    }

    public class FeieDeletePrinterResultData
    {
        public string[] ok { get; set; }
        public string[] no { get; set; }
    }
}
