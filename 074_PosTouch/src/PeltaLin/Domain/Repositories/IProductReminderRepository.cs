/*
 * Declares reminder lookups by product uid, either for a set of uids at once or for a single
 * product.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductReminderRepository
    {
        IEnumerable<ProductReminder> GetProductRemindersByUIds(IEnumerable<long> productUIds);

        ProductReminder GetProductReminder(long productUid);
    }
}
