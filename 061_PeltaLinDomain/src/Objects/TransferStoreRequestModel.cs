/*
 * Request body that adds an integer transfer order type to BaseApiModel.
 */
namespace PeltaLin.Domain.Objects
{
    public class TransferStoreRequestModel : BaseApiModel
    {
        public int transferOrderType { get; set; }
    }
}
