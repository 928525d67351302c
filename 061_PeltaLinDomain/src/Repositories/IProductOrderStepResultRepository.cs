/*
 * Declares one write that adds a product order step result and returns nothing.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductOrderStepResultRepository
    {
        void Add(ProductOrderStepResult stepResult);
    }
}
