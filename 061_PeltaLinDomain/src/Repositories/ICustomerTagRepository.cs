/*
 * Reads customer tags in several ways: grouped, all, by one uid, by several uids, or resolved from
 * tag mappings.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerTagRepository
    {
        List<CustomerTagGroup> GetAll();

         List<CustomerTag> GetCustomerTagByMapping(List<CustomerTagMapping> customerTagMappings);

         CustomerTag GetCustomerTagByUid(long uid);

        /// <summary>
        /// Through params, uids can be passed one by one or as one array.
        /// </summary>
        IEnumerable<CustomerTag> GetCustomerTagsByUids(params long[] ids);

        List<CustomerTag> GetCustomerTagAll();
    }
}
