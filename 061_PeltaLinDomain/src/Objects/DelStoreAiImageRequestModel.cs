/*
 * Request naming one store AI image, by imageId, to delete.
 */
namespace PeltaLin.Domain.Objects
{
    public class DelStoreAiImageRequestModel : BaseApiModel
    {
        public string imageId { get; set; }
    }
}
