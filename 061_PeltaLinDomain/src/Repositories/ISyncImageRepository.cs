using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Image sync records. They are added inside a unit of work, get a failure count when a
    /// download fails, and are deleted by uid after sync.
    /// </summary>
    public interface ISyncImageRepository
    {
        /// <summary>
        /// 在工作单元中添加图片实体
        /// </summary>
        /// <param name="unitOfWork"><see cref="Infrastructure.Data.Sqlite.ISqliteUnitOfWork"/></param>
        /// <param name="images"></param>
        void AddInUnitOfWork(Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork, params SyncImage[] images);

        /// <summary>
        /// 在完成同步后，删除该图片同步信息
        /// </summary>
        /// <param name="uids"></param>
        /// <returns></returns>
        bool DeleteSyncImage(IEnumerable<long> uids);

        /// <summary>
        /// 更新下载失败次数
        /// </summary>
        /// <param name="syncImages"></param>
        /// <returns></returns>
        bool UpdateDownloadFaliCount(IEnumerable<SyncImage> syncImages);
    }
}
