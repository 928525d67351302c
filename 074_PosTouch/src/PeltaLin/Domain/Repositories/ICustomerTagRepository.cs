/*
 * Declares read access to customer tags: all tag groups, tags resolved from mapping records, and
 * tags looked up by one uid or by several.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerTagRepository
    {
        List<CustomerTagGroup> GetAll();

        List<CustomerTag> GetCustomerTagByMapping(List<CustomerTagMapping> customerTagMappings);

        CustomerTag GetCustomerTagByUid(long uid);
        /// <summary>
        /// Because of params, uids may be passed one by one or as an array.
        /// </summary>
        IEnumerable<CustomerTag> GetCustomerTagsByUids(params long[] ids);
    }
}
