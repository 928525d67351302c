/*
 * Declares period-time menu queries: whether any menu exists, the full list, and the product UIds
 * a given menu hides.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPeriodTimeMenuRepository
    {
        bool IsExistPeriodTimeMenu();

        IEnumerable<PeriodTimeMenu> GetAll();

        IEnumerable<long> GetPeriodtimeMenuHideProductUids(long periodTimeMenuUid);
    }
}
