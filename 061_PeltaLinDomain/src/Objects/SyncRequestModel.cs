/*
 * Request and response models for sync calls. The request builds a SyncDefinition stamped with the
 * application's full version, either from credentials plus explicit query steps or from a
 * package's dynamic condition plus one step. The two response types wrap lists of per-item
 * execution results.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using Newtonsoft.Json;
using cn.dalrerio.peltalin.sync.entity;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Sync请求参数
    /// </summary> 
    [Serializable]
    public class SyncRequestModel : BaseApiModel
    {
        public SyncRequestModel()
        {
        }
        // 批量请求
        public SyncRequestModel(string account, string password, params QueryStep[] querySteps)
        {
            // Batch form: every given query step goes into one definition along with the
            // credentials.
            this.syncDefinition = SyncService.buildSyncDefinition(PosClientContext.ApplicationFullVersion, querySteps);
            this.Account = account;
            this.Password = password;
        }
        // 动态条件换取
        public SyncRequestModel(QueryStep queryStep, SyncPackageNotifySubscriber.SyncPackage syncPackage)
        {
            // This form leaves Account and Password unset, unlike the batch constructor.
            var dynamicCondition = syncPackage.GetDynamicCondition();
            this.syncDefinition = SyncService.buildSyncDefinition(PosClientContext.ApplicationFullVersion, dynamicCondition, queryStep);
        }

        public cn.dalrerio.peltalin.sync.SyncDefinition syncDefinition
        {
            get;
            set;
        }
    }

    [Serializable]
    public class SyncResponseItemModel
    {
        public List<FirstSyncDefinitionItemExecuteResult> syncDefinitionItemExecuteResults { get; set; }
    }
    public class SyncDataPackageResponseItemModel
    {
        public List<DataPackageSyncDefinitionItemExecuteResult> syncDefinitionItemExecuteResults { get; set; }
    }
}
