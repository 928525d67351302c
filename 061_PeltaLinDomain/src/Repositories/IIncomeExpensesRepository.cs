/*
 * Lists the available income and expense types and adds one income or expense record.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IIncomeExpensesRepository
    {
        List<IncomeExpensesType> GetAvailIncomeExpensesType();

        bool Add(IncomeExpensesRecord incomeExpensesRecord);
    }
}
