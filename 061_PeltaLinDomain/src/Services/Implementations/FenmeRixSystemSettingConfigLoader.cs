/*
 * Imports a one-off JSON settings file from the application base directory into local storage,
 * then deletes it. Load deserializes the file into three sections and writes them in a fixed
 * order. System settings go through the system setting repository, message notice settings through
 * their repository, and menu shortcut flags through direct SQL updates on the client database. Any
 * exception is logged and returned through errorMessage with the file left in place. A missing
 * file counts as success.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 好利来定制系统设置配置文件加载
    /// </summary>
    public static class FenmeRixSystemSettingConfigLoader
    {
        // 配置文件名称
        private const string ConfigFileName = "SystemSettingConfig.txt";

        /// <summary>
        /// 是否存在好利来定制配置文件
        /// </summary>
        public static bool HasConfigFile()
        {
            return File.Exists(GetConfigFilePath());
        }

        /// <summary>
        /// 加载好利来定制配置文件
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>成功返回true，失败返回false</returns>
        public static bool Load(out string errorMessage)
        {
            // errorMessage is always assigned, and stays empty on success or when there is nothing
            // to load.
            errorMessage = string.Empty;
            string configPath = GetConfigFilePath();

            if (!File.Exists(configPath))
            {
                return true; // 文件不存在，不算错
            }

            try
            {
                string content = File.ReadAllText(configPath);
                // If the config or any of its three sections comes back null, the matching save
                // step throws and the catch turns it into a false result.
                var config = JsonHelper.ToObject<FenmeRixCustomConfig>(content);
                var systemSetting = config.fenmeRixSystemSetting;
                var messageNoticeSettings = config.fenmeRixMessageNoticeSetting;
                var menuItemConfigList = config.fenmeRixMenuItemConfig;

                // If a later step throws, the writes from earlier steps stay applied while the
                // file remains for the next attempt.
                SaveSystemSetting(systemSetting);
                SaveMessageNoticeSetting(messageNoticeSettings);
                SaveMenuItemConfig(menuItemConfigList);

                // The file is deleted only after all three saves finish, so a failed import can be
                // run again from the same file.
                File.Delete(configPath); // 加载成功后删除文件

                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                // The full exception text goes to the log, while only the message is returned to
                // the caller.
                LoggerFactory.GetLogger().ErrorAsync($"加载好利来定制系统配置文件失败：{ex.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// 获取配置文件路径
        /// </summary>
        private static string GetConfigFilePath()
        {
            // The path is resolved against the application base directory, not the current working
            // directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
        }

        /// <summary>
        /// 保存系统设置
        /// </summary>
        private static void SaveSystemSetting(FenmeRixSystemSetting config)
        {
            // Writes every public property of the settings object as a string keyed by its
            // property name, so the property names of FenmeRixSystemSetting are the stored setting
            // keys.
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            PropertyInfo[] properties = config.GetType().GetProperties();
            foreach (var item in properties)
            {
                // Every property must have a value in the JSON. A null value makes ToString throw,
                // which ends the whole import as a failure.
                systemSettingRepository.Set(item.Name, item.GetValue(config, null).ToString(), "");
            }
            systemSettingRepository.Clear(false);
        }

        /// <summary>
        /// 保存消息提醒设置
        /// </summary>
        private static void SaveMessageNoticeSetting(List<FenmeRixMessageNoticeSetting> settingList)
        {
            IMessageNoticeSettingRepository messageNoticeSettingRepository = ObjectsContainer.GetObject<IMessageNoticeSettingRepository>();
            // Each notice setting goes to Set as its own one-element array, so there is one
            // repository call per item.
            foreach (var item in settingList)
            {
                messageNoticeSettingRepository.Set(new MessageNoticeSetting[]
                {
                    new MessageNoticeSetting
                    {
                        Uid = item.uid,
                        Key = item.key,
                        Value = item.value,
                        Remark = item.remark,
                        IsPlayVoice = item.isPlayVoice,
                    }
                });
            }
        }

        /// <summary>
        /// 保存菜单设置
        /// </summary>
        private static void SaveMenuItemConfig(List<FenmeRixMenuItemConfig> menuItemConfigList)
        {
            // Only the shortcut-menu flag and sort order change, for the row whose Id matches. An
            // Id with no matching row updates nothing and raises no error.
            string sql = "update MenuItemConfig Set InShortcutMenu=@InShortcutMenu,ShortcutMenuSortNumber=@ShortcutMenuSortNumber Where Id =@Id;";

            // One connection serves every update and is disposed when the loop ends.
            using (var conn = DBConnectionFactory.Create(Databases.Client))
            {
                foreach (var item in menuItemConfigList)
                {
                    conn.ExecuteNonQuery(sql, new SQLiteParameter[]
                {
                new SQLiteParameter("@InShortcutMenu", item.InShortcutMenu),
                new SQLiteParameter("@ShortcutMenuSortNumber", item.ShortcutMenuSortNumber),
                new SQLiteParameter("@Id", item.Id)
                    });
                }
            }
        }

        /// <summary>
        /// Property names double as setting keys in SaveSystemSetting, so renaming one changes
        /// which setting the file writes.
        /// </summary>
        [Serializable]
        class FenmeRixSystemSetting
        {
            public string AppointmentSelectMode { get; set; }
            public string IsDirectKitchenPrintForAppointmennt { get; set; }
            public string AutoSetDepositMode { get; set; }
            public string IsPreAmountAllowLargerThanTotalAmountForBakingAppoint { get; set; }
            public string PrintDiscardInventory { get; set; }
            public string DiscardInventoryPrintNumber { get; set; }
            public string SemiFinishedProductPrintTicketNum { get; set; }
            public string IsDesignatedSupplyWarehouse { get; set; }
            public string IsEditHoursOnProductRequest { get; set; }
            public string IsProductRequestListOrderSpecifiedArriveTime { get; set; }
            public string IsDefaultUseProductRequestTemplate { get; set; }
            public string IsLoopICReader { get; set; }
            public string RechargeIsNotPrintCardNumber { get; set; }
            public string RechargeTicketPrintNumber { get; set; }
            public string HangOrderIsRemindInputMarkNo { get; set; }
            public string IsOpenMergeTableSearch { get; set; }
            public string IsTicketPrinterForCashier { get; set; }
            public string IsPrintQrCodeOfComment { get; set; }
            public string IsPromptGuider { get; set; }
            public string NotInputAmountOnCash { get; set; }
            public string NotInputAmountOnCustomPay { get; set; }
            public string SyncSubmitCustomerOrder { get; set; }
            public string IsRF { get; set; }
            public string CardReadMode { get; set; }
            public string CardDeviceType { get; set; }
            public string CardSLE4442DataStartPoint { get; set; }
            public string CardSLE4442DataEndPoint { get; set; }
            public string CardNumberSector { get; set; }
            public string CardNumberBlock { get; set; }
            public string RFCardKey { get; set; }
            public string RFCardKeyMode { get; set; }
            public string CardSectorBlockDataType { get; set; }
            public string CardDevicePort { get; set; }
            public string AutoReceiveNewProductOrder { get; set; }
            public string WebOrderAutoKitchen { get; set; }
            public string WebOrderAutoDispatching { get; set; }
            public string WebOrderAutoCashier { get; set; }
            public string VoiceNotifyForWebOrderAutomation { get; set; }
            public string ReceiveNewTakeOrder { get; set; }
            public string OpenPopNotifyForWebOrderAutomation { get; set; }
            public string IsTicketPrinterForCashierByWebOrder { get; set; }
            public string IsDisTicketPrinterForCashierByWebOrder { get; set; }
            public string IsReadScaleOnArrival { get; set; }
            public string IsScanningCheckOnArrival { get; set; }
            public string UseOrderBySpecifiedArriveTimeOnArrival { get; set; }
            public string IsReceiveFlowInfo { get; set; }
        }
        /// <summary>
        /// SaveMessageNoticeSetting copies these fields one to one onto MessageNoticeSetting.
        /// </summary>
        [Serializable]
        class FenmeRixMessageNoticeSetting
        {
            public long uid { get; set; }
            public string key { get; set; }
            public int value { get; set; }
            public string remark { get; set; }
            public bool isPlayVoice { get; set; }
        }
        /// <summary>
        /// Root shape of the JSON file: one settings object and two lists, all read by Load.
        /// </summary>
        class FenmeRixCustomConfig
        {
            public FenmeRixSystemSetting fenmeRixSystemSetting { get; set; }
            public List<FenmeRixMessageNoticeSetting> fenmeRixMessageNoticeSetting { get; set; }
            public List<FenmeRixMenuItemConfig> fenmeRixMenuItemConfig { get; set; }
        }

        /// <summary>
        /// InShortcutMenu and ShortcutMenuSortNumber are written straight into the MenuItemConfig
        /// columns, and Id selects the row.
        /// </summary>
        [Serializable]
        class FenmeRixMenuItemConfig
        {
            public int InShortcutMenu { get; set; }

            public int ShortcutMenuSortNumber { get; set; }

            public string Id { get; set; }
        }
    }
}
