/*
 * Pending-order metadata extended with the self order's uid and number; a uid of 0 means no lock
 * is taken.
 */
namespace PeltaLin.HostExtension.DataServices
{
    internal class SelfOrderMeta : PendingOrderMeta
    {
        public long SelfOrderUid { get; set; }
        public string SelfOrderNo { get; set; }
    }
}
