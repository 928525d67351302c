/*
 * Lists the enabled income and expense kinds and saves single records, both through PosDbRows.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>收支: the enabled kinds (incomeExpensesType) and a record kept at the till (incomeExpensesRecord).</summary>
    public class IncomeExpensesRepository : IIncomeExpensesRepository
    {
        public List<IncomeExpensesType> GetAvailIncomeExpensesType()
        {
            // Only kinds with enable = 1 are returned, in uid order.
            return PosDbRows.Query<IncomeExpensesType>("SELECT * FROM incomeExpensesType WHERE enable = 1 ORDER BY uid");
        }

        public bool Add(IncomeExpensesRecord incomeExpensesRecord)
        {
            // A null record returns false without any write.
            return incomeExpensesRecord != null && PosDbRows.Insert("incomeExpensesRecord", incomeExpensesRecord, false, "Id");
        }
    }
}
