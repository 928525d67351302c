using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Store端店内可编辑范围设置表仓储
    /// 用于读取本地数据库中的设置
    /// </summary>
    public interface IStoreProductEditableRangeSettingRepository
    {
        /// <summary>
        /// 获取指定用户的设置
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>商品编辑范围设置列表</returns>
        IEnumerable<StoreProductEditableRangeSetting> GetSettings(int userId);
    }
}
