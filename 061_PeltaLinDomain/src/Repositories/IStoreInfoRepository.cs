/*
 * Reads the store's information as one data transfer object.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IStoreInfoRepository
    {
        StoreInfoDto GetStoreInfo();
    }
}
