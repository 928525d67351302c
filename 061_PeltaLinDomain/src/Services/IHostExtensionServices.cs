using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Host扩展服务
    /// </summary>
    public interface IHostExtensionServices : IBaseServices
    {
        /// <summary>
        /// 统计注册host扩展入口
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RegisterExtension(out ExtensionRegisterResponseModel data, out string msg);

        /// <summary>
        /// 获取host信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        bool GetHost(out GetHostResponseModel data, out string msg, out int? errorCode);
    }
}
