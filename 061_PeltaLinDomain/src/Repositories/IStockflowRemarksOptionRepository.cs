/*
 * Lists the remark options offered when a stock flow is submitted, filtered by an integer type.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IStockflowRemarksOptionRepository
    {
        /// <summary>
        /// 获取提交备注选项
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IEnumerable<StockflowRemarksOption> GetStockflowRemarksOptionList(int type);
    }
}
