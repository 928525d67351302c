/*
 * Pages promotion combo categories and reports whether a child exists.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPromotionComboCategoryRepository
    {
        /// <summary>
        /// tableUids defaults to null.
        /// </summary>
        IEnumerable<PromotionComboCategory> GetCategoriesWithPage(int offsetSize, int pageSize, out int recordCount, IEnumerable<long> tableUids = null);

        bool IsHasChild();
    }
}
