using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 报损
    /// </summary>
    public interface IDiscardInventoryServices : IBaseServices
    {
        /// <summary>
        /// 报损查询
        /// </summary>
        /// <param name="queryDiscardInventoriesRequestModel"></param>
        /// <returns></returns>
        QueryDiscardInventoriesResponseModel QueryDiscardInventories(QueryDiscardInventoriesRequestModel queryDiscardInventoriesRequestModel);
    }
}
