/*
 * Maps each serviceProjectType row with enable = 1 to a ServiceProjectType through
 * PosDbRows.Query, sorted by the order column, which is bracketed because ORDER is an SQL keyword.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>服务项目类型 (table serviceProjectType): the enabled kinds in their order.</summary>
    public class ServiceProjectTypeRepository : IServiceProjectTypeRepository
    {
        public IEnumerable<ServiceProjectType> GetServiceProjectTypes()
        {
            return PosDbRows.Query<ServiceProjectType>("SELECT * FROM serviceProjectType WHERE enable = 1 ORDER BY [order]");
        }
    }
}
