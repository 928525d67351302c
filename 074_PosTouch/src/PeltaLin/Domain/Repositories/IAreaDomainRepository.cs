/*
 * Declares storage for AreaDomainConfig entries that is read whole, filled in bulk and cleared
 * whole; only DeleteAll reports success.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAreaDomainRepository
    {
        IEnumerable<AreaDomainConfig> GetAll();

        void AddRange(IEnumerable<AreaDomainConfig> config);

        bool DeleteAll();
    }
}
