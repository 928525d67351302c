/*
 * Reads string values by integer key, plus typed product-identification and face configs.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IApiConfigRepository
    {
        string GetValue(int key);
        ProductIdentificationConfigModel GetProductConfig();
        FaceConfigModel GetFaceConfig();
    }
}
