/*
 * Declares reads of all product request templates and of the items that belong to one template
 * uid.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductRequestTemplateRepository
    {
        IEnumerable<ProductRequestTemplate> GetAllProductRequestTemplates();
        IEnumerable<ProductRequestTemplateItem> GetProductRequestTemplateItemsByUid(long uid);
    }
}
