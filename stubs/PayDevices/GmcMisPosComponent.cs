// Stand-in for the MIS bank terminal interface (PosTouch.UnionPay.GmcMisPosComponent), held in no part: the
// terminal and its vendor library cannot be had. It holds only the call the bank terminal router (033
// UnionPay/CallGmc) makes: no terminal answers, the reply stays empty and the router reports the failure.
using System.Text;

namespace PosTouch.UnionPay
{
    internal static class GmcMisPosComponent
    {
        public static int Payment(string posId, string operId, string transType, string amount, string oldDate, string oldRefNo, string oldTraceNo, string lrc, StringBuilder res, long ticketUid, string qrCode, string oldAuthcode, string oldTime)
        {
            return -1;
        }
    }
}
