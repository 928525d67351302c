/*
 * Declares a read that returns all service project types as a sequence.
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
