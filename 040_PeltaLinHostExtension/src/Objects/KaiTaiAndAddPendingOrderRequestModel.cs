/*
 * Pairs a KaiTaiRequestModel with an AddPendingOrderRequestModel so both travel in one object.
 */
namespace PeltaLin.HostExtension.Objects
{
    public partial class KaiTaiAndAddPendingOrderRequestModel
    {
        public KaiTaiRequestModel KaiTaiRequestModel { get; set; }
        public AddPendingOrderRequestModel AddPendingOrderRequestModel { get; set; }
    }
}
