/*
 * Declares a read of every product price as an enumerable sequence.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductPriceRepository
    {
        IEnumerable<ProductPrice> GetAllProductPrice();        
    }
}
