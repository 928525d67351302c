/*
 * Declares one lookup mapping a product uid to a nullable uid.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPassProductPromotionRepository
    {
        long? GetPromotionPassProductUid(long productUid);
    }
}
