/*
 * Sync filter for the SyncUserConfig entity that runs at the SaveToDatabase stage. It raises the
 * BarcodeFormatReset event when a synced configuration type is 1004, 8911 or 1235.
 * Filter(SyncDefinitionItem) checks the item's condition expressions. Filter(string, SelectResult)
 * scans the result rows using the column index of configTypeNumber. Neither overload changes the
 * data, and the first always returns false.
 */
namespace PeltaLin.Domain.Services
{
    using cn.dalrerio.peltalin.sync;
    using PeltaLin.Domain.Objects;
    using cn.dalrerio.peltalin.sync.query;
    using PeltaLin.Domain.Events;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 用户配置自定义同步规则
    /// </summary>
    public class UserConfigSyncFilter : ISyncFilter, IFirstSyncFilter
    {
        /// <summary>
        /// 存储修改进行中状态，同步过滤器
        /// </summary>
        public SyncState FilterInState
        {
            get { return SyncState.SaveToDatabase; }
        }

        /// <summary>
        /// 同步框架的SyncEntry对象，只有当ISyncFilter为IFirstSyncFilter类型时，该属性被设置（框架注入）
        /// </summary>
        public SyncEntry SyncEntry { get; set; }

        /// <summary>
        /// 过滤同步实体的名称
        /// </summary>
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new string[] { "SyncUserConfig" }; }
        }

        /// <summary>
        /// 执行过滤动作
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Filter(SyncDefinitionItem data)
        {
            // A null item or a null condition ends the check before any expression is read.
            if (data == null || data.condition == null) return false;

            var count = data.condition.conditionExpressions.Count;
            for (int i = 0; i < count; i++)
            {
                var expression = data.condition.conditionExpressions.ElementAt(i);
                if (expression == null || expression.field == null || expression.field.name == null) continue;

                // The field name is matched case-insensitively. The value comparison below is
                // exact.
                if (expression.field.name.Equals("configTypeNumber", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A null parameter becomes the empty string, which matches no type.
                    string configTypeNumber = expression.parameter?.ToString() ?? "";

                    // Ordinal, exact comparison: a value such as "1004 " with trailing space would
                    // not trigger a reset.
                    if (configTypeNumber.Equals("1004")||
                        configTypeNumber.Equals("8911") ||
                        configTypeNumber.Equals("1235"))
                    {
                        // This sits inside the loop, so one item with several matching expressions
                        // raises the event once per match.
                        SystemModuleEvent.Current.RaiseEvent(new SystemModuleArgs(SystemModuleEventAction.BarcodeFormatReset));
                    }
                }
            }

            return false;
        }

        public void Filter(string syncEntityName, SelectResult rows)
        {
            // FindFieldIndexs looks up which column of the result holds configTypeNumber.
            var resultFieldIndexs = this.FindFieldIndexs(rows, "configTypeNumber");

            int typeFieldIndex = -1;
            // If the column is absent or has a negative index, the rows are not scanned and no
            // event is raised.
            if (resultFieldIndexs.TryGetValue("configTypeNumber", out typeFieldIndex) && typeFieldIndex >= 0)
            {
                // FirstOrDefault stops at the first matching row, so at most one reset is raised
                // per call. A null cell gives null and matches nothing.
                var firstResult = rows.rowResults.FirstOrDefault(T =>
                {
                    var typeValue = T.values[typeFieldIndex]?.ToString();
                    return typeValue == "1004" || typeValue == "8911" || typeValue == "1235";
                });

                if (firstResult != null)
                    SystemModuleEvent.Current.RaiseEvent(new SystemModuleArgs(SystemModuleEventAction.BarcodeFormatReset));
            }
        }
    }
}
