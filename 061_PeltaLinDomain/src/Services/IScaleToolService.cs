/*
 * Scale tool contract with two request-model writes, each returning a bool and a message.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IScaleToolService : IBaseServices
    {
        /// <summary>
        /// 上传修改同步订单任务状态
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UploadUpdateSelfServiceOrderStatus(UpdateScaleSyncOrderTaskStatusRequestModel model, out string msg);

        /// <summary>
        /// Sends an UpdateScaleIpPortRequestModel; the reason for a failure comes back in msg.
        /// </summary>
        bool UpdateScaleIpPort(UpdateScaleIpPortRequestModel model, out string msg);
    }
}
