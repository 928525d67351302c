/*
 * Request payload whose constructor copies PosClientContext.DeviceId into deviceUid at
 * construction time.
 */
namespace PeltaLin.Domain.Objects
{
    public class ClientCheatingProgramTipsRequestModel : BaseApiModel
    {
        public ClientCheatingProgramTipsRequestModel()
        {
            deviceUid = PosClientContext.DeviceId;
        }

        /// <summary>
        /// 客户端唯一标识
        /// </summary>
        public string deviceUid { get; set; }
    }
}
