/*
 * Carries only one PendingOrder, with no items or payments attached.
 */
namespace PeltaLin.HostExtension.Objects
{
    public partial class DeletePendingOrderRequestModel
    {
        public PendingOrder Order { get; set; }
    }
}
