/*
 * Declares a read of promotion combo groups; showInCategory is true when the caller leaves it out.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPromotionComboRepository
    {
        IEnumerable<PromotionComboGroup> GetPromotionComboGroup(bool showInCategory = true);
    }
}
