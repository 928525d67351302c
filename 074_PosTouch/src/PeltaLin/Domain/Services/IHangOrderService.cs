using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Held orders.
    /// </summary>
    public interface IHangOrderService : IBaseServices
    {
        /// <summary>
        /// 联网上传修改自助点单订单状态
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UploadUpdateSelfServiceOrderStatus(UpdateSelfServiceOrderStatusRequestModel data, out string msg);

        /// <summary>
        /// 根据桌台号查询挂单
        /// </summary>
        /// <param name="tableUid"></param>
        /// <returns></returns>
        IEnumerable<HangOrderTemp> QueryHangOrderTempByTableNo(string tableUid);


    }
}
