using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Held orders queued for upload. Each row is completed by its own Uid or by the held order
    /// Uid, and retries are counted per row.
    /// </summary>
    public interface IHangOrderOnlineRepository
    {
        /// <summary>
        /// 获取在线挂单数据
        /// </summary>
        /// <returns></returns>
        HangOrderOnline GetHangOrderOnline();

        /// <summary>
        /// 根据uid完成挂单数据的上传
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        bool Complete(long uid);
        /// <summary>
        /// 更新重试次数
        /// </summary>
        /// <param name="hangOrderOnline"></param>
        /// <returns></returns>
        bool UpdateRetryTimes(HangOrderOnline hangOrderOnline);
        /// <summary>
        /// 根据HangUid完成挂单数据的上传（当所有 Table 备份切换到本地后）
        /// </summary>
        /// <param name="hangOrderUid"></param>
        /// <returns></returns>
        bool CompleteByHangOrderUid(long hangOrderUid);
        /// <summary>
        /// 刪除挂單上線表中的數據
        /// </summary>
        /// <returns></returns>
        bool DeleteHangorderOnline();
    }
}
