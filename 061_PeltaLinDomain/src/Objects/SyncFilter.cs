/*
 * Two sync filters that act on SyncLabelPrintingTemplate and SyncShortcutKey rows coming from
 * cloud sync. The label-printing filter handles both incremental changes (SyncDefinitionItem) and
 * the first full load (SelectResult). In both cases it stores the uid of the default template
 * under PrintPagerDefaultTemplateUid through ISystemSettingRepository. The shortcut-key filter
 * runs on the first load at the Received state and reshapes rows in place. It drops rows of other
 * client channels, appends five columns, builds an industry-specific uid, and splits the key text
 * into a modifier value, a key id and a display label. Both look up column positions by name with
 * FindFieldIndexs before reading row values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.dalrerio.peltalin.sync;
using PeltaLin.Infrastructure;
using query = cn.dalrerio.peltalin.sync.query;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 标签打印信息同步筛选器
    /// 1、筛选出是否存在默认标签打印模板，写入SystemSetting缓存
    /// </summary>
    public class SyncLabelPrintingTemplateFilter : ISyncFilter, IFirstSyncFilter
    {
        public SyncState FilterInState => SyncState.SaveToDatabase;
        public SyncEntry SyncEntry { get; set; }
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new string[] { "SyncLabelPrintingTemplate" }; }
        }

        /// <summary>
        /// Handles one incremental change: isDefault is read from the assigned values and uid from
        /// the where-conditions, and if a field appears twice the last one wins. Example:
        /// isDefault=1 with condition uid=123 stores "123" and returns true, while isDefault=0 or a
        /// blank uid leaves the settings alone and returns false.
        /// </summary>
        public bool Filter(SyncDefinitionItem data)
        {
            var ret = false;//返回 false，外面会写入数据库
            // Any missing part ends the filter with false before the settings are touched.
            if (data == null || data.assignExpressions == null || data.condition == null || data.condition.conditionExpressions == null)
                return ret;
            var uid = string.Empty;
            var defaultStatus = string.Empty;
            var assignCount = data.assignExpressions.Count;
            var conditionCount = data.condition.conditionExpressions.Count;
            for (var i = 0; i < assignCount; i++)
            {
                // Field names match case-insensitively, so "IsDefault" and "isdefault" are both
                // accepted.
                var item = data.assignExpressions.ElementAt(i);
                if (item == null || item.field == null || item.field.name == null)
                {
                    continue;
                }

                else if (item.field.name.Equals("isDefault", StringComparison.CurrentCultureIgnoreCase))
                {
                    defaultStatus = item.parameter?.ToString() ?? "";
                }
            }
            for (var i = 0; i < conditionCount; i++)
            {
                var item = data.condition.conditionExpressions.ElementAt(i);
                if (item == null || item.field == null || item.field.name == null)
                {
                    continue;
                }
                else if (item.field.name.Equals("uid", StringComparison.CurrentCultureIgnoreCase))
                {
                    uid = item.parameter?.ToString() ?? "";
                }
            }

            // Only the exact text "1" counts as default, so values such as "true" do not match.
            if (defaultStatus == "1" && !string.IsNullOrWhiteSpace(uid))
            {
                var systemSettingRepository = ObjectsContainer.GetObject<Repositories.ISystemSettingRepository>();
                systemSettingRepository.Set(Objects.SystemSettingKey.PrintPagerDefaultTemplateUid, uid, "云端设置收银标签设置默认模板");
                ret = true;
            }
            return ret;

        }

        /// <summary>
        /// First-load path: every row with isDefault "1" and labelType "1" writes its uid, so when
        /// several rows qualify the last one wins. Unlike the incremental path, labelType is
        /// checked here too.
        /// </summary>
        public void Filter(string syncEntityName, query.SelectResult rows)
        {
            // Column positions are looked up once; if any of the three columns is missing, the
            // check inside the loop skips every row.
            IDictionary<string, int> headerIndex = this.FindFieldIndexs(rows, "isDefault", "uid", "labelType");
            int rowCount = rows.rowResults.Count;
            try
            {
                for (int i = 0; i < rowCount; i++)
                {
                    int isDefaultIndex = -1;
                    int uidIndex = -1;
                    int labeltype = -1;
                    if (!headerIndex.TryGetValue("isDefault", out isDefaultIndex) || isDefaultIndex < 0 ||
                    !headerIndex.TryGetValue("uid", out uidIndex) || uidIndex < 0 ||
                     !headerIndex.TryGetValue("labelType", out labeltype) || labeltype < 0)
                    {
                        continue;
                    }
                    // Values are compared as text, with null treated as empty.
                    var defaultValue = rows.rowResults[i].values[isDefaultIndex]?.ToString() ?? "";
                    var labelTypeValue = rows.rowResults[i].values[labeltype]?.ToString() ?? "";
                    if (defaultValue == "1" && labelTypeValue == "1")
                    {
                        var uid = rows.rowResults[i].values[uidIndex]?.ToString() ?? "";
                        if (!string.IsNullOrWhiteSpace(uid))
                        {
                            var systemSettingRepository = ObjectsContainer.GetObject<Repositories.ISystemSettingRepository>();
                            systemSettingRepository.Set(Objects.SystemSettingKey.PrintPagerDefaultTemplateUid, uid, "首次加载云端设置收银标签设置默认模板");
                        }
                    }

                }
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// 快捷键同步筛选器
    /// 1、加入收银端渠道限制，只能显示收银端渠道的快捷键设置
    /// </summary>
    public class ShortcutKeySyncFilter : IFirstSyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new string[] { "SyncShortcutKey" }; }
        }

        public SyncEntry SyncEntry { get; set; }

        /// <summary>
        /// 筛选器处于数据处理过程进行的状态
        /// </summary>
        public SyncState FilterInState => SyncState.Received;

        /// <summary>
        /// Reshapes every row in place before it moves on through the sync.
        /// </summary>
        public void Filter(string syncEntityName, query.SelectResult rows)
        {
            // Five column names are appended to the field list, and each row gets five matching
            // empty slots below, so value positions stay aligned with the field list.
            rows.fields.Add(new query.Field { name = "uid" });
            rows.fields.Add(new query.Field { name = "keyModifier" });
            rows.fields.Add(new query.Field { name = "keys" });
            rows.fields.Add(new query.Field { name = "industryVersion" });
            rows.fields.Add(new query.Field { name = "secondIndustryVersion" });
            // Looked up after the append so the new names resolve to real positions.
            IDictionary<string, int> headerIndex = this.FindFieldIndexs(rows, "clientChannelCode", "uid", "shortcutKey", "shortcutKeyValue", "keyModifier", "keys", "industryVersion", "secondIndustryVersion");
            int rowCount = rows.rowResults.Count;
            // Walking backwards lets RemoveAt drop a row without shifting rows that are still to
            // be visited.
            for (int i = rowCount - 1; i >= 0; i--)
            {
                // Pads the row with five nulls for the appended columns before any index into them
                // is used.
                rows.rowResults[i].values.AddRange(new string[5]);
                // Rows whose clientChannelCode is anything but "1", including null, are removed;
                // if the column itself is absent, every row is kept.
                if (headerIndex.TryGetValue("clientChannelCode", out int clientChannelIndex) && clientChannelIndex >= 0)
                {
                    var clientChannel = rows.rowResults[i].values[clientChannelIndex] ?? "";
                    if (clientChannel != "1")
                    {
                        rows.rowResults.RemoveAt(i);
                        continue;
                    }
                }
                // Industry values come from the running client, not from the row, so every kept
                // row is tagged with the current client's industries.
                var industryVersion = (int)PosClientContext.IndustryVersion;
                var secondIndustryVersion = (int)PosClientContext.SecondIndustryVersion;
                if (headerIndex.TryGetValue("uid", out int uidIndex)
                    && uidIndex >= 0
                    && headerIndex.TryGetValue("shortcutKey", out int shortcutKeyIndex)
                    && shortcutKeyIndex >= 0)
                {
                    // The uid becomes shortcutKey followed by both industry numbers. For example,
                    // shortcutKey "Pay" with industry 2 and second industry 0 gives "Pay20", so
                    // the stored uid depends on the industry pair.
                    rows.rowResults[i].values[uidIndex] = $"{rows.rowResults[i].values[shortcutKeyIndex]}{industryVersion}{secondIndustryVersion}";
                }

                if (headerIndex.TryGetValue("industryVersion", out int industryVersionIndex) && industryVersionIndex >= 0) rows.rowResults[i].values[industryVersionIndex] = industryVersion.ToString();
                if (headerIndex.TryGetValue("secondIndustryVersion", out int secondIndustryVersionIndex) && secondIndustryVersionIndex >= 0) rows.rowResults[i].values[secondIndustryVersionIndex] = secondIndustryVersion.ToString();
                if (headerIndex.TryGetValue("shortcutKeyValue", out int shortcutKeyValueIndex)
                    && shortcutKeyValueIndex >= 0
                    && headerIndex.TryGetValue("keyModifier", out int keyModifierIndex)
                    && keyModifierIndex >= 0
                    && headerIndex.TryGetValue("keys", out int keysIndex)
                    && keysIndex >= 0)
                {
                    // shortcutKeyValue holds either text with "+" separators or a single key name;
                    // it is parsed into the keys, keyModifier and display columns.
                    var keyValue = rows.rowResults[i].values[shortcutKeyValueIndex];

                    if (!string.IsNullOrEmpty(keyValue))
                    {
                        if (keyValue.Contains("+"))
                        {
                            // Each part is either a modifier name, matched case-insensitively and
                            // OR-ed into keyModifiers, or a key; when several non-modifier parts
                            // appear, the last one is used. Example: "ctrl+shift+f5" gives the
                            // Ctrl and Shift flags with key "f5".
                            var keys = keyValue.Split('+');
                            var keyValue2 = keyValue;
                            var keyModifiers = KeyModifiers.None;
                            var keyModifierCount = 0;
                            var keyModifierLabel = string.Empty;
                            foreach (var key in keys)
                            {
                                if (key.Equals("Alt", StringComparison.OrdinalIgnoreCase)
                                    || key.Equals("Ctrl", StringComparison.OrdinalIgnoreCase)
                                    || key.Equals("Shift", StringComparison.OrdinalIgnoreCase)
                                    || key.Equals("WindowsKey", StringComparison.OrdinalIgnoreCase))
                                {
                                    // A listed modifier name that KeyModifiers does not define is
                                    // left out without error.
                                    if (Enum.TryParse<KeyModifiers>(key, true, out KeyModifiers keyModifier))
                                        keyModifiers |= keyModifier;
                                }
                                else
                                {
                                    keyModifierCount += 1;
                                    keyModifierLabel += "+" + key;
                                    keyValue2 = key;
                                }
                            }
                            // keys stores the numeric id from HotKey.GetKeyId and keyModifier
                            // stores the enum's numeric value (the "D" format), so both columns
                            // hold numbers as text.
                            var keyId = HotKey.GetKeyId(keyValue2);
                            rows.rowResults[i].values[keysIndex] = keyId.ToString();
                            rows.rowResults[i].values[keyModifierIndex] = keyModifiers.ToString("D");
                            // The display label turns ", " between modifier names into "+" and
                            // removes "None", then appends the upper-cased key. With no modifiers
                            // only the key remains, so "+F5" becomes "F5".
                            var keyModifierLabel2 = keyModifiers.ToString().Replace(", ", "+").Replace("None", "");
                            if (string.IsNullOrWhiteSpace(keyModifierLabel2))
                            {
                                rows.rowResults[i].values[shortcutKeyValueIndex] = keyValue2.ToUpper();
                            }
                            else
                            {
                                rows.rowResults[i].values[shortcutKeyValueIndex] = $"{keyModifierLabel2}+{keyValue2.ToUpper()}";
                            }
                        }
                        else
                        {
                            // No "+" means a bare key with no modifiers.
                            rows.rowResults[i].values[keyModifierIndex] = KeyModifiers.None.ToString("D");
                            var keyId = HotKey.GetKeyId(keyValue);
                            rows.rowResults[i].values[keysIndex] = keyId.ToString();

                            // The display text is upper-cased only for ids from 65 to 90 or from
                            // 112 to 123; other keys keep the text as received.
                            if ((keyId >= 65 && keyId <= 90) || (keyId >= 112 && keyId <= 123))
                            {
                                rows.rowResults[i].values[shortcutKeyValueIndex] = keyValue.ToUpper();
                            }
                        }
                    }
                    else
                    {
                        // An empty value clears the shortcut: no display text, no modifiers and
                        // key id 0.
                        rows.rowResults[i].values[shortcutKeyValueIndex] = null;
                        rows.rowResults[i].values[keyModifierIndex] = KeyModifiers.None.ToString("D");
                        rows.rowResults[i].values[keysIndex] = "0";
                    }
                }
            }

        }
    }
}
