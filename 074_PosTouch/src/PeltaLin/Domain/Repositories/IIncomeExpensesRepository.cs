using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IIncomeExpensesRepository
    {
        /// <summary>
        /// 获取可用的收支类别
        /// </summary>
        /// <returns></returns>
        List<IncomeExpensesType> GetAvailIncomeExpensesType();

        /// <summary>
        /// 添加收支记录
        /// </summary>
        /// <param name="incomeExpensesRecord"></param>
        /// <returns></returns>
        bool Add(IncomeExpensesRecord incomeExpensesRecord);
    }
}
