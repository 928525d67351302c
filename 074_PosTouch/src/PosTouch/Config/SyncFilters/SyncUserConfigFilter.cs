/*
 * Applies user configuration sync to local system settings. It handles single insert or update
 * sync items, and whole result sets during the first sync. Each path extracts a config type number
 * and a value, casts the number to UserConfigKeys and passes both to
 * SetSystemSettingForUserConfigKey. That method maps a few keys onto SystemSettingKey entries and
 * ignores the rest. The per-item Filter returns false in every case, including after a setting was
 * applied.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.MsgFramework.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.Config.SyncFilters
{
    public class SyncUserConfigFilter : ISyncFilter, IFirstSyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames => new string[] { typeof(cn.dalrerio.peltalin.sync.entity.SyncUserConfig).Name };

        public SyncEntry SyncEntry { get; set; }

        public SyncState FilterInState => SyncState.None;
        public bool Filter(SyncDefinitionItem data)
        {
            //强制同步功能，只做非推送(就是双向同步及开自同步时的同步)处理
            //同步规则：用户配置是与当前登录用户无关的，用户登录未处理配置规则冲突，以最后配置为准
            //需要支持以下场景：
            //1.当前收银机同步(含先上传修改数据、然后拉取数据)，应该及时更新UI，不需要重启
            //2.其他收银机同步(含先上传修改数据、然后拉取数据)，当前收银机如果启动了自动同步，应该及时更新UI，不需要重启
            if (data == null || data.assignExpressions == null)
                return false;

            int assiginCount = data.assignExpressions.Count;// 同时添加多个值的时候，可以解析为多个数据
            string configTypeNumber = string.Empty;
            string configValue = string.Empty;
            // Every assignment is scanned, and later matches overwrite earlier ones, so the last
            // matching configValue wins. For example, an update whose first condition parameter is
            // 12 and whose assignment sets configValue to "1" yields the pair ("12", "1").
            for (int i = 0; i < assiginCount; i++)
            {
                var assignItem = data.assignExpressions.ElementAt(i);
                if (data.actionName == "update")
                {
                    // For an update, the config type number comes from the first condition
                    // parameter, not from the assignments. Only the configValue assignment
                    // supplies the value.
                    var condition = data.condition?.conditionExpressions?.ElementAt(0);
                    if (assignItem != null && assignItem.field != null && assignItem.field.name != null && condition != null
                        && assignItem.field.name.Equals("configValue", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Appending "" turns a null parameter into an empty string instead of
                        // throwing.
                        configTypeNumber = condition.parameter + "";
                        configValue = assignItem.parameter + "";
                    }
                }
                else if (data.actionName == "insert")
                {
                    // For an insert, both values come from assignments named configTypeNumber and
                    // configValue, matched case-insensitively; other fields are ignored.
                    if (assignItem != null && assignItem.field != null && assignItem.field.name != null)
                    {
                        if (assignItem.field.name.Equals("configTypeNumber", StringComparison.CurrentCultureIgnoreCase))
                            configTypeNumber = assignItem.parameter + "";
                        else if (assignItem.field.name.Equals("configValue", StringComparison.CurrentCultureIgnoreCase))
                            configValue = assignItem.parameter + "";
                    }
                }
            }
            int iConfigTypeNumber = 0;
            // A missing or non-numeric type number skips the setting update. An unmapped number
            // still casts to UserConfigKeys and simply matches no case in the switch.
            if (!string.IsNullOrEmpty(configTypeNumber) && int.TryParse(configTypeNumber, out iConfigTypeNumber))
            {
                SetSystemSettingForUserConfigKey((UserConfigKeys)iConfigTypeNumber, configValue);
            }
            return false;
        }

        public void Filter(string syncEntityName, cn.dalrerio.peltalin.sync.query.SelectResult rows)
        {
            // Column positions are found once per result set. A row is applied only when both
            // columns have a non-negative index, and its type number goes through Convert.ToInt32.
            var indexDict = this.FindFieldIndexs(rows, new string[] { "configTypeNumber", "configValue" });
            int configTypeNumberIndex = -1;
            int configValueIndex = -1;
            // A null or empty rowResults applies nothing.
            if (rows.rowResults?.Any() == true)
            {
                foreach (var item in rows.rowResults)
                {
                    if (indexDict.TryGetValue("configTypeNumber", out configTypeNumberIndex) && configTypeNumberIndex >= 0
                        && indexDict.TryGetValue("configValue", out configValueIndex) && configValueIndex >= 0)
                    {
                        SetSystemSettingForUserConfigKey((UserConfigKeys)Convert.ToInt32(item.values[configTypeNumberIndex]), item.values[configValueIndex]);
                    }
                }
            }
        }

        private void SetSystemSettingForUserConfigKey(UserConfigKeys userConfigKey, string value)
        {
            var sysSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

            // Only five keys are mapped and every other key is ignored; the boolean returned by
            // each Set call is not acted on.
            switch (userConfigKey)
            {
                case UserConfigKeys.是否使用主机菜单配置:
                    // For the two host-menu keys, an empty value or "2" leaves the current setting
                    // unchanged; any other value is stored as it is.
                    if (!string.IsNullOrEmpty(value) && value != "2")
                    {
                        var ok = sysSettingRepository.Set(SystemSettingKey.UseHostMenu, value);
                    }
                    break;
                case UserConfigKeys.是否使用主机电子菜单配置:
                    if (!string.IsNullOrEmpty(value) && value != "2")
                    {
                        var ok = sysSettingRepository.Set(SystemSettingKey.UseHostLayout, value);
                    }
                    break;
                case UserConfigKeys.是否只有主机可以设置中奖率:
                    {
                        //这个配置没有与“自动保存设置”的开关没有绑定，所以这里处理下
                        var ok = sysSettingRepository.Set(SystemSettingKey.EnableWinningRateConfigOnlyOnHostLocal, value);
                    }
                    break;
                case UserConfigKeys.只在主机进行图片识别:
                    {
                        //这个配置没有与“自动保存设置”的开关没有绑定，所以这里处理下
                        var ok = sysSettingRepository.Set(SystemSettingKey.EnableIdentificationOnlyOnHostLocal, value);
                    }
                    break;
                case UserConfigKeys.启用独立式工作流:
                    {
                        //这个配置没有与“自动保存设置”的开关没有绑定，所以这里处理下
                        var ok = sysSettingRepository.Set(SystemSettingKey.DisablePickTableEngine, value == "1"? "0" : "1");
                    }
                    break;
            }
        }
    }
}
