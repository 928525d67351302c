namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Default is 0; later members follow in listed order, so new ones belong at the end to keep
    /// existing numbers.
    /// </summary>
    public enum SystemModuleEventAction {
        Default,
		ShowHotKey,
        AIScanRang,
        FaceCamera,
        RefreshShortcutMenu,
        ShowMainMenu,
        /// <summary>
        /// 收銀機 > 系統設定
        /// </summary>
        ShowSystemSetting,
        /// <summary>
        /// 收款机 > 小票打印设置
        /// </summary>
        ShowTicketPrintSetting,
        /// <summary>
        /// 打印机 > 厨房打印设置
        /// </summary>
        ShowKitchenPrintSetting,
        /// <summary>
        /// 打印机 > 厨房打印 > 测试
        /// </summary>
        KitchenPrintTest,
        /// <summary>
        /// 打印机 > 厨房打印 > 恢复默认标签样式
        /// </summary>
        BarcodeFormatReset,
        /// <summary>
        /// 收款机 > 秤设置 > 桌面秤设置
        /// </summary>
        ShowBarcodeScaleSetting,
        /// <summary>
        /// 清除该账号下的所有设备的静默打印机数据
        /// </summary>
        ClearUserPrinterCache,
        /// <summary>
        /// 状态报告日志记录
        /// </summary>
        AddStateReportLog,
        /// <summary>
        /// RFID购物篮相关设置
        /// </summary>
        RefreshRFIDBasketMain,
        /// <summary>
        /// 一键设置打印机
        /// </summary>
        OneStepSetPrinter,
        /// <summary>
        /// 打印机检测
        /// </summary>
        PrintDetect,
        /// <summary>
        /// 打印机测试打印
        /// </summary>
        PrinterTestPrint,
        /// <summary>
        /// 打开用户打印设置
        /// </summary>
        OpenUserPrintSettings,
        工控变更 = 34001,
        /// <summary>
        /// 收银小票重新注册模板 (after the barcode scale format changed; wt-backoffice4)
        /// </summary>
        RegisterOrderTemplate = 39020,
    }
}
