/*
 * Lists, bulk-adds and deletes all AreaDomainConfig entries; GetAreaId returns a single area id as
 * long.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAreaDomainRepository
    {
        IEnumerable<AreaDomainConfig> GetAll();

        void AddRange(IEnumerable<AreaDomainConfig> config);

        bool DeleteAll();

        long GetAreaId();
    }
}
