using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IRetailVersionGridColumnRepository
    {
        /// <summary>
        /// 更新数据，已存在则更新，无则新增
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        bool AddOrUpdate(List<RetailVersionGridColumn> list);

        /// <summary>
        /// 获取所有商店版grid包含的列
        /// </summary>
        /// <returns></returns>
        List<RetailVersionGridColumn> GetAll();
    }
}
