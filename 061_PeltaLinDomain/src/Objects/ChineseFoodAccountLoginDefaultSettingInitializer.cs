/*
 * Adds a fixed list of system settings, each with the value "1", but only when
 * PosClientContext.IsChineseFood is true and only for keys where Get returns null. Initialize
 * checks each key in turn and calls Set with the shared Remark only for missing keys, so stored
 * values are never overwritten. Each key has its own try block, so a failure is logged and the
 * remaining keys are still tried.
 */
using PeltaLin.Domain.Repositories;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 正餐客户端登录账号成功后，将“增加和修改系统默认设置项和数值”里的默认设置项补到系统设置表。
    /// 只补首次登录账号时可以确定的默认设置项；已经存在的系统设置不覆盖。
    /// </summary>
    public static class ChineseFoodAccountLoginDefaultSettingInitializer
    {
        private const string DefaultValue = "1";
        private const string Remark = "正餐默认设置项优化";

        /// <summary>
        /// Every entry uses DefaultValue, so adding a key here is enough to have it seeded as "1".
        /// Keys are processed in array order.
        /// </summary>
        private static readonly DefaultSettingItem[] DefaultSettingItems = new[]
        {
            new DefaultSettingItem(SystemSettingKey.LongLastingOnTable, DefaultValue),
            new DefaultSettingItem(SystemSettingKey.RevokeReasonSetting, DefaultValue),
            new DefaultSettingItem(SystemSettingKey.ShowPyj, DefaultValue),
            new DefaultSettingItem(SystemSettingKey.ShowCustomerConsumption, DefaultValue),
            new DefaultSettingItem(SystemSettingKey.AddToApartialRefund, DefaultValue),
            new DefaultSettingItem(SystemSettingKey.ClearPosTable, DefaultValue),
            new DefaultSettingItem(SystemSettingKey.BanSellAfterBalance, DefaultValue)
        };

        public static void Initialize(ISystemSettingRepository systemSettingRepository)
        {
            if (!PosClientContext.IsChineseFood) return;
            // A null repository makes the call do nothing instead of throwing.
            if (systemSettingRepository == null) return;

            foreach (var item in DefaultSettingItems)
            {
                try
                {
                    var existingSetting = systemSettingRepository.Get(item.Key);
                    // Any stored setting counts as present and is left untouched, whatever its
                    // value.
                    if (existingSetting != null) continue;

                    systemSettingRepository.Set(item.Key, item.Value, Remark);
                }
                catch (Exception ex)
                {
                    // ErrorAsync is not awaited, so the loop moves on to the next key at once.
                    Infrastructure.Data.Log.LoggerFactory.GetLogger()
                        .ErrorAsync($"正餐账号登录补齐默认系统设置失败，设置项：{item.Key}，异常：{ex}");
                }
            }
        }

        private class DefaultSettingItem
        {
            public DefaultSettingItem(SystemSettingKey key, string value)
            {
                Key = key;
                Value = value;
            }

            public SystemSettingKey Key { get; private set; }

            public string Value { get; private set; }
        }
    }
}
