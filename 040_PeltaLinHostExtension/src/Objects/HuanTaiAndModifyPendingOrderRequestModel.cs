/*
 * Pairs a TableStatus named PreTable with a PendingOrderExtend that holds an order, its items and
 * its payments.
 */
namespace PeltaLin.HostExtension.Objects
{
    public partial class HuanTaiAndModifyPendingOrderRequestModel
    {
        public TableStatus PreTable { get; set; }
        public PendingOrderExtend NewPendingOrderExtend { get; set; }
    }
}
