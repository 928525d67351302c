/*
 * Declares product reminder reads for a set of product UIds, for one product UId, and by reminder
 * UId, plus a separate lookup of the reminder product for one product UId.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IProductReminderRepository
    {
        IEnumerable<ProductReminder> GetProductRemindersByUIds(IEnumerable<long> productUIds);

        ProductReminder GetProductReminder(long productUid);

        /// <summary>
        /// Keyed by a reminder UId rather than a product UId, and it returns a sequence, not one
        /// record.
        /// </summary>
        IEnumerable<ProductReminder> GetProductReminders(long productReminderUid);

        /// <summary>
        /// 获取提醒商品
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        ProductReminder GetProductReminderProduct(long productUId);
    }
}
