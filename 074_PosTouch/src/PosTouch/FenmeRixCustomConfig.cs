/*
 * Plain data types for the POS terminal's custom configuration. FenmeRixCustomConfig groups one
 * system-settings object, a list of message-notice entries and a list of shortcut-menu entries.
 * None of the types has logic: values are only stored and read through auto-properties. Callers
 * must parse and interpret every value themselves.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// Every option here is a string, including ones that read as flags or counts, such as the
    /// print-number settings. Callers must convert each value and handle null or unparsable text
    /// themselves.
    /// </summary>
    [Serializable]
    public class FenmeRixSystemSetting
    {
        public string AppointmentSelectMode { get; set; }
        /// <summary>
        /// The name keeps its doubled "nn"; any code or data that binds to it by name has to use
        /// the same spelling.
        /// </summary>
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

        /// <summary>
        /// 是否同步推送客户订单
        /// </summary>
        public string SyncSubmitCustomerOrder { get; set; }

        /// <summary>
        /// 是否开启RFID读取
        /// </summary>
        public string IsRF { get; set; }

        /// <summary>
        /// 卡发行模式  1：发行一个ID
        /// </summary>
        public string CardReadMode { get; set; }
        /// <summary>
        /// 设备读卡类型  1是SLE4442、2是mifare、3是银联设备
        /// </summary>
        public string CardDeviceType { get; set; }
        /// <summary>
        /// SLE4442读取数据时的起始点
        /// </summary>
        public string CardSLE4442DataStartPoint { get; set; }

        /// <summary>
        /// SLE4442读取数据时的结束点
        /// </summary>
        public string CardSLE4442DataEndPoint { get; set; }

        /// <summary>
        /// 卡号所在扇区
        /// </summary>
        public string CardNumberSector { get; set; }

        /// <summary>
        /// 卡号所在块
        /// </summary>
        public string CardNumberBlock { get; set; }
        /// <summary>
        /// RF卡的Key
        /// </summary>
        public string RFCardKey { get; set; }
        /// <summary>
        /// RF卡的Key的AB类型
        /// </summary>
        public string RFCardKeyMode { get; set; }

        /// <summary>
        /// 扇区块数据类型 1是byte[]、2是string
        /// </summary>
        public string CardSectorBlockDataType { get; set; }

        /// <summary>
        /// 硬件读卡器端口
        /// </summary>
        public string CardDevicePort { get; set; }
        /// <summary>
        /// 设置自动接单
        /// </summary>
        public string AutoReceiveNewProductOrder { get; set; }

        /// <summary>
        /// These four web-order automation options are strings like the rest, so each consumer
        /// decides what text counts as switched on.
        /// </summary>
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

        /// <summary>
        /// This is the last option of the group; a new option is added as one more string property
        /// in this class.
        /// </summary>
        public string IsReceiveFlowInfo { get; set; }

        /// <summary>
        /// The explicit parameterless constructor does nothing, so after construction every setting
        /// is null until it is assigned.
        /// </summary>
        public FenmeRixSystemSetting()
        {
        }
    }

    /// <summary>
    /// One notice entry: an identifier, a string key with an integer value, a free-text remark and
    /// a flag for voice playback.
    /// </summary>
    [Serializable]
    public class FenmeRixMessageNoticeSetting
    {
        /// <summary>
        /// Unlike the string-based system settings, the identifier is a 64-bit integer.
        /// </summary>
        public long uid { get; set; }

        public string key { get; set; }

        public int value { get; set; }

        public string remark { get; set; }

        public bool isPlayVoice { get; set; }
    }

    /// <summary>
    /// Unlike the other three types here, this container carries no Serializable attribute. Both
    /// lists start as null, not empty, so callers must check them before iterating.
    /// </summary>
    public class FenmeRixCustomConfig
    {
        /// <summary>
        /// System设置
        /// </summary>
        public FenmeRixSystemSetting fenmeRixSystemSetting { get; set; }
        /// <summary>
        /// 消息提示
        /// </summary>
        public List<FenmeRixMessageNoticeSetting> fenmeRixMessageNoticeSetting { get; set; }
        /// <summary>
        /// 快捷菜单设置
        /// </summary>
        public List<FenmeRixMenuItemConfig> fenmeRixMenuItemConfig { get; set; }

    }

    /// <summary>
    /// 快捷菜单设置 
    /// </summary>
    [Serializable]
    public class FenmeRixMenuItemConfig
    {
        /// <summary>
        /// This flag is stored as an int rather than a bool, so the class itself does not limit it
        /// to 0 or 1.
        /// </summary>
        public int InShortcutMenu { get; set; }

        /// <summary>
        /// This is a plain integer with no range or uniqueness check, so duplicate sort numbers are
        /// allowed.
        /// </summary>
        public int ShortcutMenuSortNumber { get; set; }

        /// <summary>
        /// The entry is identified by a string Id that is not validated here.
        /// </summary>
        public string Id { get; set; }
     
    }
   
}
