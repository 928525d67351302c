/*
 * Holds the request order number passed in at construction, plus a settable remark, for the
 * void-reason page.
 */
namespace PeltaLin.BeverageDepositModule.Views
{
    public class VoidRequestOrderRemarkViewModel
    {
        public VoidRequestOrderRemarkViewModel(string requestOrderNo)
        {
            RequestOrderNo = requestOrderNo;
        }

        public string RequestOrderNo { get; private set; }

        public string Remark { get; set; }
    }
}
