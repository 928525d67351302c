using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 返回结果Error 处理接口
    /// </summary>
    public interface IApiResultErrorHanlder
    {
        /// <summary>
        /// 处理 Error
        /// </summary>
        /// <param name="requestSetting">当前Http Request Setting</param>
        /// <returns>处理后，是否重试</returns>
        bool RequestErrorHandler(ApiResult apiResult, RequestSetting requestSetting);
    }
}
