using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    ///     同步包的仓储
    /// </summary>
    public interface ISyncPackageRepository
    {
        /// <summary>
        ///     批量添加
        /// </summary>
        /// <param name="packages"></param>
        void AddRange(IEnumerable<SyncPackageNotifySubscriber.SyncPackage> packages);

        /// <summary>
        ///     修改
        /// </summary>
        /// <param name="package"></param>
        void Update(SyncPackageNotifySubscriber.SyncPackage package);

        /// <summary>
        ///     获取包
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        SyncPackageNotifySubscriber.SyncPackage GetPackage(long uid);

        /// <summary>
        ///     获取下一个同步包
        /// </summary>
        /// <returns></returns>
        SyncPackageNotifySubscriber.SyncPackage GetNextPackage();


        /// <summary>
        /// 获取同步包的队列
        /// </summary>
        /// <returns></returns>
        IEnumerable<long> GetPackageQueue();

        /// <summary>
        ///     清除
        /// </summary>
        void Clear();
    }
}
