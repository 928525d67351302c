using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 厨房服务
    /// </summary>
    public interface IKitchenServices : IBaseServices
    {
        /// <summary>
        /// Sends a kitchen order to the KDS. Any object convertible to a KitchenOrder is accepted.
        /// </summary>
        bool SendOrderToKDS(IConvertibleObject<KitchenOrder> order);

        /// <summary>
        /// 上报kds设备信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UploadKdsDeviceInfo(KdsDeviceInfoRequestModel request, out string msg);
    }
}
