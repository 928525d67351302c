/*
 * Builds the list of entity maps the sync engine uses for this tool: users and cashiers, products
 * and categories, discount promotions, and scale rules with their order tasks. The list is built
 * on the first call and kept in the syncMaps field. Every later call returns a fresh array copied
 * from it.
 */
namespace PeltaLin.ScaleTool.Models.Sync
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 条码秤工具，数据同步配置
    /// </summary>
    internal class ScaleToolSyncConfiguration : SyncConfiguration
    {
        public override IEnumerable<SyncMap> GetSyncMaps()
        {
            if (syncMaps == null)
            {
                var ret = new List<SyncMap>();
                // The column schema is read once from the default database and shared by every map
                // below.
                var columns = DBConnectionFactory.GetDatabaseSchema(Databases.Default, "Columns");
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncUser>("用户", columns, SyncGroupType.Store_User_AccountSetting));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncUserConfig>("用户全局配置", columns, SyncGroupType.Store_User_AccountSetting));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncCashier>("收银员", columns, SyncGroupType.Store_User_AccountSetting));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncCashierAuth>("收银员权限", columns, SyncGroupType.Store_User_AccountSetting));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncCashierExt>("收银扩展信息", columns, SyncGroupType.Store_User_AccountSetting));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncBarcodeDataFormat>("条码秤格式信息", columns, SyncGroupType.Store_User_AccountSetting));

                ret.Add(SyncMap.Map<SyncProduct>("商品", columns));
                // Categories pair the field parentUid with parentId; no other map here uses a
                // custom field mapping.
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncCategory>("商品分类", columns, mappings: new CustomFieldMapping("parentUid", "parentId")));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncProductCommonAttribute>("商品公用属性", columns));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncProductUnit>("单位规格", columns));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncProductUnitExchange>("商品单位关联", columns));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncCate>("商品相关关联配置", columns));
                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncProductPresetPrice>("商品时价关联配置", columns));

                ret.Add(SyncMap.Map<cn.dalrerio.peltalin.sync.entity.SyncPromotionProductDiscount>("打折与特价促销", columns, SyncGroupType.Promotion));

                ret.Add(SyncMap.Map<SyncScaleRule>("条码秤设置", columns, SyncGroupType.ScaleToolInfo));
                ret.Add(SyncMap.Map<SyncScaleRuleItem>("条码秤设置关联商品分类标签", columns, SyncGroupType.ScaleToolInfo));
                ret.Add(SyncMap.Map<SyncScaleSyncOrderTask>("传秤任务单", columns, SyncGroupType.ScaleToolInfo));
                ret.Add(SyncMap.Map<SyncScaleSyncOrderTaskItem>("传秤任务单明细", columns, SyncGroupType.ScaleToolInfo));

                // The list is stored only after every map has been added, so if building throws,
                // syncMaps stays null and the next call tries again.
                syncMaps = ret;
            }
            // ToArray gives each caller its own array, so changing the result does not alter the
            // cached list.
            return syncMaps.ToArray();
        }
    }
}
