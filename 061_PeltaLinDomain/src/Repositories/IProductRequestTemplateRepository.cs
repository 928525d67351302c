/*
 * Read-only access to product request templates: all of them, one template's items by uid, and
 * those that need a reminder.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductRequestTemplateRepository
    {
        IEnumerable<ProductRequestTemplate> GetAllProductRequestTemplates();

        IEnumerable<ProductRequestTemplateItem> GetProductRequestTemplateItemsByUid(long uid);

        IEnumerable<ProductRequestTemplate> GetNeedRemindProductRequests();
    }
}
