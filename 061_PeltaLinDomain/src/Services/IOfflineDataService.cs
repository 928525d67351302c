namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Coordinates all offline item handlers: a one-shot full upload, a background auto-upload, and
    /// a teardown that releases event subscriptions.
    /// </summary>
    public interface IOfflineDataService
    {
        /// <summary>
        /// 尝试一次性全部上传
        /// </summary>
        /// <returns></returns>
        bool TryUploadAll();

        /// <summary>
        /// 开启自动上传数据
        /// </summary>
        void AutoUpload();

        /// <summary>
        /// 遍历所有的上传Task,释放事件订阅对象
        /// </summary>
        void ExitAutoUpload();
    }
}
