using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Data sync between the client and the server.
    /// </summary>
    public interface ISyncServices : IBaseServices
    {
        /// <summary>
        /// Sets the signature that is used by later sync requests.
        /// </summary>
        void SetApiSignature(IApiSignature apiSignature);
        /// <summary>
        /// 第一次同步
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="callBack"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool DoFirstSync(Owner owner, Action<ProgressStep> callBack, out string message);

        /// <summary>
        /// 升级后执行同步动作
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="oldDatabaseSchema"></param>
        /// <param name="callBack"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool DoUpgradeSync(Owner owner, System.Data.DataTable oldDatabaseSchema, Action<ProgressStep> callBack, out string message);

        /// <summary>
        /// 升级客户端，按表格同步
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="tables"></param>
        /// <param name="callBack"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool DoUpgradeSyncWithTables(Owner owner, IEnumerable<string> tables, Action<ProgressStep> callBack, out string message, bool clearTable = false);

        /// <summary>
        /// 升级客户端，按表格同步
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="entityNames"></param>
        /// <param name="callBack"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool DoUpgradeSyncWithEntityNames(Owner owner, IEnumerable<string> entityNames, Action<ProgressStep> callBack, out string message, bool clearTable = false);

        /// <summary>
        /// 升级客户端，按表格类型同步
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="syncGroupTypes"></param>
        /// <param name="callBack"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool DoUpgradeSyncWithSyncGroupTypes(Owner owner, IEnumerable<SyncGroupType> syncGroupTypes, Action<ProgressStep> callBack, out string message, bool clearTable = false);

        /// <summary>
        /// Applies a product pack that was received through sync.
        /// </summary>
        bool UpdateProductPackFromSync(Objects.Sync.SyncProductPackRequestModel syncProductPackRequestModel);

        /// <summary>
        /// Stops sync that is currently in progress.
        /// </summary>
        void Stop();

        /// <summary>
        /// Downloads a package announced by the sync notify subscriber. The reason for failure is
        /// returned in message.
        /// </summary>
        bool DownloadSyncPackage(SyncPackageNotifySubscriber.SyncPackage package, out string message);
    }
}
