/*
 * A single void trigger with no input and no reported outcome.
 */
namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 重试上传服务
    /// </summary>
    public interface IRetryUploadDataServices : IBaseServices
    {
        void RetryUploadData();
    }
}
