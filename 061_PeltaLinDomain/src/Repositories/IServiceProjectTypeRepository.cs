/*
 * Returns every service project type in a single call.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IServiceProjectTypeRepository
    {
        IEnumerable<ServiceProjectType> GetServiceProjectTypes();
    }
}
