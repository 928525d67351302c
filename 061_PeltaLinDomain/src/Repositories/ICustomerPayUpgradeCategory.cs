/*
 * Stores one pay-upgrade category record and reports the result as a bool.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerPayUpgradeCategory
    {
        bool AddCustomerPayUpgradeCategory(PayUpGradeCategoryDto model);
    }
}
