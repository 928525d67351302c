using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.DataServices;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 通用删除挂单请求的实体，用于通过手机APP删除、第三方团票券码作废 共用之用
    /// </summary>
    public class ThirdCouponDeletePendingOrderRequestModel : DeletePendingOrderRequestModel
    { }
}
