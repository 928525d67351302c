using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 键类型
    /// </summary>
    [Serializable]
    public enum SystemSettingKey
    {
        /// <summary>
        /// RF电子秤
        /// </summary>
        IsRF,
        /// <summary>
        /// 客显
        /// </summary>
        IsCusDisplay,
        /// <summary>
        /// 客显口
        /// </summary>
        CusDisplaySerialPort,
        /// <summary>
        /// 客显波特率
        /// </summary>
        CusDisplayBaudRate,
        /// <summary>
        /// 是否驱动打印
        /// </summary>
        IsDrivePrint,
        /// <summary>
        /// 小票驱动打印类型
        /// </summary>
        DriveType,
        /// <summary>
        /// 小票驱动打印模板名称
        /// </summary>
        DriveTemplate,
        /// <summary>
        /// 打印小票张数
        /// </summary>
        TicketPrintNum,
        /// <summary>
        /// 打印小本张数
        /// </summary>
        DisTicketPrintNum,
        /// <summary>
        /// 打印纸张规格
        /// </summary>
        TicketPrintSpec,
        /// <summary>
        /// 是否压秤
        /// </summary>
        IsPressureTable,
        /// <summary>
        /// 默认小票打印机IP/名称
        /// </summary>
        TicketPrinterIP,
        /// <summary>
        /// 是否连锁
        /// </summary>
        IsChildStore,
        /// <summary>
        /// 是否合并
        /// </summary>
        IsMerger,
        /// <summary>
        /// 是否显示搜索
        /// </summary>
        IsShowRestaurantSearch,
        /// <summary>
        /// 是否开启小票打印机
        /// </summary>
        IsTicketPrinterForCashier,
        /// <summary>
        /// 行业
        /// </summary>
        Industry,
        /// <summary>
        /// 整理商品每行个数
        /// </summary>
        ArrangementRowCount,
        /// <summary>
        /// 整理商品每页个数
        /// </summary>
        ArrangementPageSize,
        /// <summary>
        /// 启用全局导购员
        /// </summary>
        IsPromptGuider,
        /// <summary>
        /// 启用单商品导购员
        /// </summary>
        IsPromptGuiderForItem,
        /// <summary>
        /// 合计金额舍入值
        /// </summary>
        TotalAmountOffsetValue,
        /// <summary>
        /// 快速添加无码商品
        /// </summary>
        QuickAddNoneBarcode,
        /// <summary>
        /// 断网续传时间
        /// </summary>
        BrokenNetworkPeriodTime,
        /// <summary>
        /// 服务超时时间
        /// </summary>
        ServingTimeout,
        /// <summary>
        /// 应用服务状态
        /// </summary>
        ApplyServingState,
        /// <summary>
        /// 服务超时提醒(秒)
        /// </summary>
        ServingEarlyWarning,
        /// <summary>
        /// 标签打印机USB驱动名称
        /// </summary>
        LabelDriveName,
        /// <summary>
        /// 是否驱动打印标签
        /// </summary>
        IsLabelDrivePrint,
        /// <summary>
        /// 标签字体
        /// </summary>
        LabelFont,
        /// <summary>
        /// 标签字体大小
        /// </summary>
        LabelSize,
        /// <summary>
        /// 标签是否合并
        /// </summary>
        IsMergerLabel,
        /// <summary>
        /// 标签打印张数是否取小票打印的数量
        /// </summary>
        LabelPrintQtyFromStock,
        /// <summary>
        /// 是否只能连续轮牌
        /// </summary>
        IsRevolvingAmount,
        /// <summary>
        /// Enum members are stored by name, so renaming a member orphans its saved value, while
        /// inserting or reordering shifts the integer value of every member that follows.
        /// </summary>
        TicketFamilies,
        /// <summary>
        /// 打印机规格
        /// </summary>
        TicketSize,
        /// <summary>
        /// 平板电脑提示
        /// </summary>
        IsTabletWarning,
        /// <summary>
        /// 优惠券图片URL
        /// </summary>
        CouponPicUrl,
        /// <summary>
        /// 联盟活动-任务-要求单笔金额
        /// </summary>
        RequiredAmountOfAllianceTask,
        /// <summary>
        /// 联盟活动-任务-巡店时间
        /// </summary>
        AllianceTaskPatrolTime,
        /// <summary>
        /// Quick-menu display mode on the home page; the popup variant is kept under
        /// HomeMenuModeForPopup.
        /// </summary>
        HomeMenuMode,
        /// <summary>
        /// Serial-number sequence paired with SnRecordTime below.
        /// </summary>
        SnSeq,
        /// <summary>
        /// Time recorded alongside SnSeq.
        /// </summary>
        SnRecordTime,
        /// <summary>
        /// 提醒客户生日（如果某客户生日是今天，确认订单完成后提醒）
        /// </summary>
        CustomerBirthdayRemind,
        /// <summary>
        /// 提醒客户生日（如果某客户生日距离今天大于等于7天，离线订单后提示隔日提醒。）
        /// </summary>
        CustomerBirthdayCheckDays,
        /// <summary>
        /// 是否启用扩展器
        /// </summary>
        IsExtension,
        /// <summary>
        /// 扩展器访问的服务器IP
        /// </summary>
        AccessHostIPInExtension,
        /// <summary>
        /// 是否启用扩展器称重上秤
        /// </summary>
        IsPressureTableFromExtension,
        /// <summary>
        /// 自动银行卡支付-必填项：商户号
        /// </summary>
        UnionPayPosId,
        /// <summary>
        /// 自动银行卡支付-必填项：操作员号
        /// </summary>
        UnionPayOperId,
        /// <summary>
        /// 自动银行卡支付-支付时是否提醒电脑付款密码：是/否
        /// </summary>
        UnionPayNoReminder,
        /// <summary>
        /// 是否打印评价二维码
        /// </summary>
        IsPrintQrCodeOfComment,
        /// <summary>
        /// 厨打IP（餐饮进门牌厨打单）
        /// </summary>
        KitchenTotalPrinterIP,
        /// <summary>
        /// 是否允许超额签单
        /// </summary>
        IsAllowOutOfAccount,
        /// <summary>
        /// 客显功能
        /// </summary>
        CustomerDisplay,
        /// <summary>
        /// 存在盘点商品
        /// </summary>
        ExistStockTakingProduct,
        /// <summary>
        /// 扫描模式
        /// </summary>
        ScanMode,
        /// <summary>
        /// 盘点扫描模式
        /// </summary>
        StockTakingScanMode,
        /// <summary>
        /// 小票每次打印页数
        /// </summary>
        StockTakingPageCount,
        /// <summary>
        /// 价签打印宽
        /// </summary>
        PriceLabelWidth,
        /// <summary>
        /// 价签打印高
        /// </summary>
        PriceLabelHeight,
        /// <summary>
        /// 价签打印选择
        /// </summary>
        SelectedPriceLabel,
        /// <summary>
        /// 箱签店名称修改
        /// </summary>
        PriceLabelCustomeShopName,
        /// <summary>
        /// 库存列表表格每页显示的行数
        /// </summary>
        GoPagerNum,
        /// <summary>
        /// 自动白锁屏时间
        /// </summary>
        AutoWinLockedTime,
        /// <summary>
        /// 是否启用自动白锁屏
        /// </summary>
        IsOpenAutoWinLocked,
        /// <summary>
        /// 是否打印交接记录
        /// </summary>
        IsHandOverPrint,
        /// <summary>
        /// 是否需操作员确认后再打印交接记录
        /// </summary>
        PrintConfirmAfterHandover,
        /// <summary>
        /// Account credential value kept as a setting string.
        /// </summary>
        MeiTuanAccountPwd,
        DianPingAccountPwd,
        NuoMiAccountPwd,
        /// <summary>
        /// 是否加载或刷新域名配置信息
        /// </summary>
        ReLoadAreaDomainConfig,
        /// <summary>
        /// 智能勾选状态
        /// </summary>
        IntelligenceText,
        /// <summary>
        /// 时间范围
        /// </summary>
        TicketTimeSpanSocpe,
        /// <summary>
        /// 仅显示新品
        /// </summary>
        ShowNewProduct,
        /// <summary>
        /// 是否支付通知排队
        /// </summary>
        IsLineUp,
        /// <summary>
        ///外卖单排队号提示
        /// </summary>
        IsTakeOut,
        /// <summary>
        ///送餐单排队号提示
        /// </summary>
        IsDelivery,
        /// <summary>
        ///堂食单排队号提示
        /// </summary>
        IsDine,
        /// <summary>
        /// 排队号前缀
        /// </summary>
        LineupPrefix,
        /// <summary>
        ///是否启用收银台排队人数输入
        /// </summary>
        IsEnterPeopelMeals,
        /// <summary>
        /// 排队号最大值
        /// </summary>
        LineupMax,
        /// <summary>
        /// 手机客户端浏览器
        /// </summary>
        ClientBrowser,
        /// <summary>
        /// 是否追加订单：停止办理
        /// </summary>
        AdditionalOrderStop,
        /// <summary>
        /// 勾选还原
        /// </summary>
        CheckedRestoreSetting,
        /// <summary>
        /// 闭店范围
        /// </summary>
        ClosedLevelCategory,
        /// <summary>
        /// 小票上传暂停标志
        /// </summary>
        TicketUploadDiscontinued,
        /// <summary>
        /// 通知最后一次查询服务器的时间
        /// </summary>
        NotifiCationLastTime,
        /// <summary>
        /// 出入金打印张数
        /// </summary>
        CashFlowPrintCopies,
        /// <summary>
        /// 出库申请单全局自增ID
        /// </summary>
        StockFlowGlobalUid,
        /// <summary>
        /// 盘点单全局自增ID
        /// </summary>
        InvertoryGlobalUid,
        /// <summary>
        /// 电子称厂商
        /// </summary>
        ElecScaleBrand,
        /// <summary>
        /// 电子称接连类型
        /// </summary>
        ElecScaleType,
        /// <summary>
        /// 电子称串口波特率
        /// </summary>
        ElecScaleComBaudRate,
        /// <summary>
        /// 厨打纸张规格
        /// </summary>
        KitchenPrintSpec,
        /// <summary>
        /// 弹窗快捷菜单展示模式
        /// </summary>
        HomeMenuModeForPopup,
        /// <summary>
        /// 打印小票时隐藏SN
        /// </summary>
        HideSNInTicket,
        /// <summary>
        /// 最小排队号
        /// </summary>
        LineupMin,
        /// <summary>
        /// 添加进货单时的打印方式
        /// </summary>
        IsPrintForAddInventory,
        /// <summary>
        /// 盘点/报损/报溢单打印张数设置
        /// </summary>
        PrintReportCopies,
        /// <summary>
        /// 是否自动接收新订单
        /// </summary>
        AutoReceiveNewProductOrder,
        /// <summary>
        /// 循环查询新订单的间隔时间
        /// </summary>
        LoopNewOrderNextQueryTime,
        /// <summary>
        /// 导购员预览区是否支持累计计算
        /// </summary>
        GuiderReuse,
        /// <summary>
        /// 自动清台
        /// </summary>
        AutoClearUsingTable,
        /// <summary>
        /// 切换盘点分组提醒
        /// </summary>
        SwitchStockTakingGroup,
        /// <summary>
        /// 自动处理到家服务订单中的厨打
        /// </summary>
        WebOrderAutoKitchen,
        /// <summary>
        /// 自动处理到家服务订单中的派送(提货)
        /// </summary>
        WebOrderAutoDispatching,
        /// <summary>
        /// 自动处理到家服务订单中的收银
        /// </summary>
        WebOrderAutoCashier,
        /// <summary>
        /// Printer setting for deposit slips.
        /// </summary>
        DepositPrinter,
        /// <summary>
        /// Automatic hang-order switch; AddToSelfHangOrder is a separate key for the same feature.
        /// </summary>
        AutoHangOrder,
        IsReceiveSelfServiceOrder,
        PlayAdvInOrder,
        CanPrepare,
        /// <summary>
        /// 客显视频广告轮播
        /// </summary>
        SyncSubmitCustomerOrder,
        /// <summary>
        /// 客户生日需提醒设置
        /// </summary>
        CustomerBirthdayRemindSet,
        /// <summary>
        /// 商品页展示字体尺寸
        /// </summary>
        MainProductNameFontSize,
        /// <summary>
        /// 到家服务设置，增加打印厨打的同时播放语音提醒
        /// </summary>
        VoiceNotifyForWebOrderAutomation,
        /// <summary>
        /// 是否启用循环RFID读取
        /// </summary>
        IsLoopICReader,
        /// <summary>
        /// 人员类别
        /// </summary>
        PeopelMealsForCashier,
        /// <summary>
        /// Keys without summaries are still read and written by name, so keep their spelling
        /// unchanged, including misspellings.
        /// </summary>
        IsMontitor,
        ScreenShowElectScale,
        FixShopcartInCustomerDisplay,
        /// <summary>
        /// 客显视频广告显示格式
        /// </summary>
        AdPicShowStyle,
        /// <summary>
        /// 加入自动挂单设置，解决自动挂单数据丢失问题
        /// </summary>
        AddToSelfHangOrder,
        /// <summary>
        /// 选择进货单时先选择供应商
        /// </summary>
        SelectSupplierInAddInventory,
        /// <summary>
        /// 添加进货单时空行自动判断是否添加新行
        /// </summary>
        RepeatPAddNewRowInAddInventory,
        /// <summary>
        /// Transfer-form counterpart of RepeatPAddNewRowInAddInventory.
        /// </summary>
        RepeatPAddNewRowInTransfer,
        /// <summary>
        /// 自动接收新到家服务单
        /// </summary>
        ReceiveNewTakeOrder,
        /// <summary>
        /// Loop RFID reading while buying a prepaid card, separate from IsLoopICReader.
        /// </summary>
        IsLoopICReaderInPrepaidCardBuy,
        /// <summary>
        /// 自动拆分订单，到家服务是否允许同1订单同1品拆分成2笔单同时收银
        /// </summary>
        SplitOrder,
        /// <summary>
        /// 单款商品自动拆分（常用于散装商品）
        /// </summary>
        SingleProductSplitOrder,
        /// <summary>
        /// 开启弹窗通知
        /// </summary>
        OpenPopNotifyForWebOrderAutomation,
        /// <summary>
        /// 设置是否显示附属属性4
        /// </summary>
        IsShowAttribute4,
        /// <summary>
        /// Print switch for the discard inventory form; its copy count is
        /// DiscardInventoryPrintNumber.
        /// </summary>
        PrintDiscardInventory,
        /// <summary>
        /// 产品按分组显示的口味列表
        /// </summary>
        DisplayTasteByGroup,
        /// <summary>
        /// 是否启用自动凑单
        /// </summary>
        IsProductRequestPrint,
        /// <summary>
        /// 凑单单打印数量
        /// </summary>
        ProductRequestPrintNum,
        /// <summary>
        /// 凑单安全库存比
        /// </summary>
        ProductRequestSafeStockRate,
        /// <summary>
        /// 合并挂单模式
        /// </summary>
        CombineHangeOrder,
        /// <summary>
        /// 预付卡充值打印太阳码
        /// </summary>
        PrintQrCodeInPrepaidCardBuy,
        /// <summary>
        /// 显示赠品
        /// </summary>
        ShowGiftInAddInventory,
        /// <summary>
        /// 账户余额提醒
        /// </summary>
        ShowCustomerBalanceNotice,
        /// <summary>
        /// 零库存商品是否打印
        /// </summary>
        ZeroStockPrint,
        /// <summary>
        /// The lower-case names here are the stored keys as they stand; changing their case changes
        /// the key.
        /// </summary>
        advImageDirectory,
        IsKeyboard,
        IsFirstLogin,
        LabelIsData,
        LabelIsBarcode,
        LabelIsProductName,
        LabelIsSellPrice,
        LabelIsCustomerPrice,
        LabelIsEndNote,
        RetailWindowState,
        WSIpAddress,
        /// <summary>
        /// Label printer connection keys follow, one per connection kind: USB, registry key, device
        /// path, serial port and IP.
        /// </summary>
        PrintPauseTime,
        LabelPrinterUSB,
        LabelPrinterRegistryKey,
        LabelPrinterDeviceFullPath,
        LabelPrinterSerialPort,
        LabelPrinterIP,
        LablePagerSize,
        ProductTagTemplate,
        SaleTagTemplate,
        PriceTagTemplate,
        BarcodeScaleFormat,
        NextQueryTime,
        CurrentSkin,
        advSwitchTime,
        advWaitTime,
        advSoundDirectory,
        IsTagPrintForDine,
        repeatedlyReminded,
        safeMarkDB,
        /// <summary>
        /// 压秤Count
        /// </summary>
        PressureCount,
        /// <summary>
        /// 按业务键更新数据时，所允许的同步更新数据最大值
        /// </summary>
        MaxSizeOfQuerySyncByEntityKeys,
        /// <summary>
        /// USB receipt printer identity kept as name, registry key and full device path.
        /// </summary>
        DeviceSN,
        PostBackKey,
        UsbPrintName,
        UsbPrintRegistryKey,
        UsbPrintFullPath,
        IsTicketPrinterForCashierByWebOrder,
        /// <summary>
        /// 小本票打印机
        /// </summary>
        IsDisTicketPrinterForCashierByWebOrder,
        /// <summary>
        /// The spelling "Ingore" is part of the stored key name.
        /// </summary>
        IngoreOutOfDiskSpace,
        ShowAttribute4InAddInventory,
        ShowSubtotalInAddInventory,
        ShowCategoryInAddInventory,
        ShowUnitInAddInventory,
        ShowProductionDateInAddInventory,
        ShowExpiryDateInAddInventory,
        ShowShelfLifeInAddInventory,
        /// <summary>
        /// 在进货单中是否显示最近进价
        /// </summary>
        ShowLastBuyPriceInAddInventory,
        IngoreNoBabyReminder,
        /// <summary>
        /// 自动清台开始时间
        /// </summary>
        AppointmentBeginTime,
        /// <summary>
        /// 自动清台结束时间
        /// </summary>
        AppointmentEndTime,
        /// <summary>
        /// 连续模式(商品列表选中不变, 一直自动累计数量称重)
        /// </summary>
        IsContinuityWeight,
        /// <summary>
        /// Settings for guider selection, second screen and self-scan modes.
        /// </summary>
        IsDefaultGuiderSelector,
        SecondScreenMode,
        SelfAutoScan,
        /// <summary>
        /// 验证有效期的联系电话
        /// </summary>
        ValidEndPhoneNumber,
        /// <summary>
        /// Member and product camera settings; width and height keys hold picture size.
        /// </summary>
        MemberCamera,
        ShowMemberCameraView,
        MemberComingNotify,
        FacePicWidth,
        FacePicHeight,
        ProductCamera,
        ShowProductCameraView,
        ProductPicWidth,
        ProductPicHeight,
        SelfModePayType,
        MemberRealSearch,
        /// <summary>
        /// 质保期提醒检查最小天数
        /// </summary>
        QualityGuaranteePeriodRemindCheckDays,
        /// <summary>
        /// Tokens are stored as ordinary setting values beside the other keys.
        /// </summary>
        RefreshToken,
        AccessToken,
        VerifyStoreApiSSL,
        UseDataTokenSignature,
        CheckLocalDeviceAuth,
        /// <summary>
        /// 到货时读秤
        /// </summary>
        IsReadScaleOnArrival,
        /// <summary>
        /// 到货是否有扫描核对
        /// </summary>
        IsScanningCheckOnArrival,
        /// <summary>
        /// 到货是否精确核对
        /// </summary>
        IsAccurateVerification,
        /// <summary>
        /// 是否指定供货仓库（调拨）
        /// </summary>
        IsDesignatedSupplyWarehouse,
        /// <summary>
        /// 是否可以输入备注
        /// </summary>
        IsWriteTicketRemark,
        /// <summary>
        /// 默认是否打印护理记录单
        /// </summary>
        IsPrintNursingRecord,
        /// <summary>
        /// 分类展示模式
        /// </summary>
        ShowBigCategroy,
        /// <summary>
        /// Reminder switch for insufficient balance.
        /// </summary>
        BalanceNotEnoughRemind,
        /// <summary>
        /// 编辑预约时间
        /// </summary>
        IsEditHoursOnProductRequest,
        /// <summary>
        /// 挂单时是否需要提醒输入备注手牌号
        /// </summary>
        HangOrderIsRemindInputMarkNo,
        /// <summary>
        /// 挂单时是否自动生成备注手牌号
        /// </summary>
        HangOrderAutoMarkNo,
        /// <summary>
        /// 默认信息提示
        /// </summary>
        IsShowInfoNotice,
        /// <summary>
        /// 还原商品点单窗口展示
        /// </summary>
        IsShowProductDetail,
        /// <summary>
        /// 合码支付（建行扫码收银）登录时间
        /// </summary>
        LKLCodePayRegisterLoginTime,
        /// <summary>
        /// Printing and table options without summaries; the copy count keys hold numbers as
        /// strings.
        /// </summary>
        IsOpenMergeTableSearch,
        IsDestinePrinter,
        IsPrintTicketInPetFoster,
        AppointmentTicketPrintNumber,
        RechargeTicketPrintNumber,
        IsUseDriverPrintInWholesale,
        WholesaleTicketPrintDriveType,
        PrePackageCustomeShopName,
        /// <summary>
        /// 自营店 预包装码格式
        /// </summary>
        PrePackageBarcodeScaleFormat,
        PrePackageSelectedTemplate,
        LocalPrepackageCodeType,
        ClientSplashScreenEndTime,
        ClientSplashScreenImageUrl,
        PrepareIsKitchenPrint,
        ReverseCheckoutIsKitchenPrint,
        RapidCashier,
        ProductCameraResolution,
        ProductImageRecognition,
        /// <summary>
        /// 跨门店调拨打印
        /// </summary>
        IsUseCrossStorePrint,
        /// <summary>
        /// Copy count for transfer slips.
        /// </summary>
        TransferPrintNum,
        //是否开启调拨单规则中的计量单位限制
        IsTransferUnit,
        //移到单设置调拨计量单位类型
        TransferUnitType,
        /// <summary>
        /// Card reader connection and block data settings; the reader type and sector keys follow.
        /// </summary>
        CardDeviceBaudRate,
        CardDevicePort,
        CardReadMode,
        RFCardKey,
        CardSectorBlockDataType,
        /// <summary>
        /// 读卡器类型
        /// </summary>
        CardDeviceType,
        /// <summary>
        /// 卡块
        /// </summary>
        CardNumberBlock,
        /// <summary>
        /// 卡扇区
        /// </summary>
        CardNumberSector,
        /// <summary>
        /// 卡定位结束点
        /// </summary>
        CardSLE4442DataEndPoint,
        /// <summary>
        /// 卡定位开始点
        /// </summary>
        CardSLE4442DataStartPoint,
        /// <summary>
        /// Payment device connection keys follow, by IP and port or by serial port and baud rate.
        /// </summary>
        IsPrintAfterStock,
        RechargeIsNotPrintCardNumber,
        SelectedPayDevice,
        PayDeviceIP,
        PayDevicePort,
        PayDeviceSN,
        PayDeviceSerialPort,
        PayDeviceSerialPortName,
        PayDeviceBaudRate,
        ShipPrinterIP,
        IsCashierPrintLabel,
        IsHangOrderPrintLabel,
        FaceCameraResolution,
        FaceCameraMode,
        HideBrandNumber,
        ShowLastAmount,
        IsLoadGuiderListCacheForLeisure,
        PrintDevice,
        ElectionicPriceTagDeviceUrl,
        HanShowStoreCode,
        HanShowCustomerStoreCode,
        ElectionicPriceTagDeviceType,
        IsDirectKitchenPrintForAppointmennt,
		/// <summary>
        /// 人脸识别剩余次数
        /// </summary>
        ImageRecognitionRemainingTimes,
		/// <summary>
        /// N数条码格式
        /// </summary>
        BarcodeFormatApparel,
		/// <summary>
        /// 默认条码模式
        /// </summary>
        IsBarcodeFormatApparel,
		/// <summary>
        /// 到货读秤模式
        /// </summary>
        IsReadScaleOnTransfer,
        /// <summary>
        /// 顺丰速运服务类型默认值
        /// </summary>
        ShunFengDefaultType,
        /// <summary>
        /// 启用顺丰快递请求默认服务类型请求
        /// </summary>
        IsShunFengDefaultType,
        /// <summary>
        /// 闪送-默认产品类型
        /// </summary>
        ShanSongDefaultType,
        /// <summary>
        /// 闪送-是否使用默认产品类型
        /// </summary>
        IsShanSongDefaultType,
        /// <summary>
        /// New WS address and port are kept apart from WSIpAddress.
        /// </summary>
        ProductSize,
        QuickCashier,
        IsRemiandSelectGuiderForPet,
        NewWSIpAddress,
        NewWSPort,
        /// <summary>
        /// 人证辨别次数
        /// </summary>
        AIDistinguishFaceCount,
        /// <summary>
        /// 商品退货开启数字键盘
        /// </summary>
        IsOpenKeyboardOnRefundProduct,
        /// <summary>
        /// Store keys used for appointment pickup and production.
        /// </summary>
        AppointmentTakeStore,
        AppointmentProductionStore,
        IsDisableEditCustomerNumberWhenAddCustomer,
        /// <summary>
        /// 到货根据计划到货时间排序
        /// </summary>
        IsProductRequestListOrderSpecifiedArriveTime,
        /// <summary>
        /// 默认使用凑单模板
        /// </summary>
        IsDefaultUseProductRequestTemplate,
        /// <summary>
        /// 微信支付通道
        /// </summary>
        WechatPayChannel,
        /// <summary>
        /// 支付宝支付通道
        /// </summary>
        AlipayChannel,
        /// <summary>
        /// Copy count for discard inventory slips.
        /// </summary>
        DiscardInventoryPrintNumber,
        SectorBlockDataSpecifyTerminator,
        IsPreAmountAllowLargerThanTotalAmountForBakingAppoint,
        KitchenPrintAsShipTemp,
        /// <summary>
        /// 商品页面显示商品缩略图
        /// </summary>
        IsShowProductThumbnailOnMainPage,
        /// <summary>
        /// 客户页面显示商品缩略图
        /// </summary>
        IsShowProductThumbnailOnCusHistory,
        /// <summary>
        /// Display and font settings for catering and elder-friendly mode.
        /// </summary>
        IsMergeSamePassproduct,
        OldManMode,
        CateringFontSize,
        PrintBeautyList,
        PetBeautyListPrinterName,
        UseOrderBySpecifiedArriveTimeOnArrival,
        /// <summary>
        /// 会员手机号禁止重复
        /// </summary>
        CustomerPhoneCheck,
        /// <summary>
        /// Voice playback switch for cash messages.
        /// </summary>
        IsPlayCashMsg,
        /// <summary>
        /// /宠物诊断信息打印模式
        /// </summary>
        PetDiagnosisMerge,
        /// <summary>
        /// RSA密钥对-私钥
        /// </summary>
        HostRSAPrivateKey,
        /// <summary>
        /// 销售金额页面显示支付明细
        /// </summary>
        IsSaleAmountShowPaymentDetails,
        /// <summary>
        /// 订单详情页面显示支付明细
        /// </summary>
        IsPaymentShowOrderDetails,
        /// <summary>
        /// 消费金额（剔除卡消费）页面显示支付明细
        /// </summary>
        IsSaleAmountWithoutCardSaleShowPaymentDetails,
        /// <summary>
        /// 充值页面显示支付明细
        /// </summary>
        IsRechargeShowPaymentDetails,
        /// <summary>
        /// 飞蒡发票认证称名称
        /// </summary>
        FeiJiInvoiceCertificateName,
        /// <summary>
        /// 飞蒡Api PAC信息
        /// </summary>
        FeiJiInvoiceApiPAC,
        /// <summary>
        /// 选择发票类型 0：飞蒡发票 1:百望发票
        /// </summary>
        SelectedInvoiceType,
        /// <summary>
        /// 本地标记机器识别码（机器码）
        /// </summary>
        DeviceId,
        /// <summary>
        /// Mode for applying RFCardKey when reading cards.
        /// </summary>
        RFCardKeyMode,
        /// <summary>
        /// 预约单过滤模式
        /// </summary>
        FilterAppointmentOrderMode,
        /// <summary>
        /// 客显显示大小
        /// </summary>
        CustomerDisplaySize,
        /// <summary>
        /// 半成品打印小票份数
        /// </summary>
        SemiFinishedProductPrintTicketNum,
        /// <summary>
        /// 是否自动退出
        /// </summary>
        AutoHangOverExitApplication,
        /// <summary>
        /// Flag recording whether the search guide image has been shown.
        /// </summary>
        IsShowedSearchGuideImg,
        /// <summary>
        ///  清空代客开单小票设置 单位（HH-数据保留时间小时单位）需读走数据同步时间
        /// </summary>
        ClearTicketLimitTime,
        /// <summary>
        ///  清空代客开单小票设置 设置可清除次数(需读走数据同步次数)
        /// </summary>
        ClearTicketTimes,
        /// <summary>
        ///  清空代客开单小票设置 清空密码
        /// </summary>
        ClearTicketLimitPassword,
        /// <summary>
        /// 收银端启动或标记前N分钟内的订单收续款超时需提醒扫描上屏
        /// </summary>
        IsReceiveFlowInfo,
        /// <summary>
        /// 预约自动化
        /// </summary>
        AppointmentAutomation,
        /// <summary>
        /// 现金支付时-不弹出支付金额框
        /// </summary>
        NotInputAmountOnCash,
        /// <summary>
        /// 自定义支付时-不弹出支付金额
        /// </summary>
        NotInputAmountOnCustomPay,
        /// <summary>
        /// 储值卡储值卡支付时-不弹出支付金额框
        /// </summary>
        NotInputAmountOnStoredValueCard,
        /// <summary>
        /// 添加收银台自动填充支付金额
        /// </summary>
        AutoSetCashPayAmount,
        /// <summary>
        /// 添加设置自动定金模式
        /// </summary>
        AutoSetDepositMode,
        /// <summary>
        /// ，新增设置预约单保存时必须填写备注App.AppointmentRemarkRequired
        /// </summary>
        AppointmentRemarkRequired,
        /// <summary>
        /// Hotkey restore setting.
        /// </summary>
        Restorehotkey,
        /// <summary>
        /// 换台时是否打印账单
        /// </summary>
        IsChangeTablePrintDetail,
        /// <summary>
        /// 预约模式
        /// </summary>
        AppointmentSelectMode,
        /// <summary>
        /// 打印预约单
        /// </summary>
        IsAppointmentTicketPrint,
        /// <summary>
        /// 打印延迟产品
        /// </summary>
        IsPrintDelayedProducts,
        /// <summary>
        /// 出品时打印账单明细
        /// </summary>
        IsProductionPrintDetail,
        /// <summary>
        /// 延迟出品时打印账单明细
        /// </summary>
        IsDelayedProductionPrintDetail,
        /// <summary>
        /// 账单打印区域范围
        /// </summary>
        BillPrintAreaRange,
        /// <summary>
        /// 打印账单形式
        /// </summary>
        IsReceiveNewOrderPrintTicket,
        /// <summary>
        /// 收到新订单时打印小票张数
        /// </summary>
        ReceiveNewOrderPrintNumber,
        /// <summary>
        /// 峰鸟外卖是否需要关联信息
        /// </summary>
        IsNeedInputFengNiaoData,
        /// <summary>
        /// 出品屏显示接收到订单时是否需要传输date参数
        /// </summary>
        IsPushSocketOrderTakeFoodNotice,
        /// <summary>
        /// Notice timing keys for appointments and tables.
        /// </summary>
        AppointmentNoticeTime,
        TableNoticeTimeForChineseFood,
        /// <summary>
        /// 餐饮到家服务是否必填出品或出单工位
        /// </summary>
        IsMustChooseStation,
        /// <summary>
        /// Product tag group used at the cashier, plus keyboard input mode.
        /// </summary>
        DoCashierProductTagGroupUid,
        KeyboardInputMode,
        SocketOrderMealPreparationTime,
        /// <summary>
        /// 价签打印单位设置
        /// </summary>
        PriceTagUnitSetting,
        /// <summary>
        /// 预约单是否打印
        /// </summary>
        IsAppointmentPrint,
        /// <summary>
        /// 产品搜索匹配规则
        /// </summary>
        SearchProduct,
        /// <summary>
        /// 是否启用打印标识图，只有Pos云开启的情况下才有效
        /// </summary>
        PrintLabel,
        /// <summary>
        /// 进货单-加载商品信息时，更改供应商
        /// </summary>
        AddInventoryUpdateSupplier,
        /// <summary>
        /// 是否为断汇小票打印发票二维码
        /// </summary>
        IsTicketPrintInvoiceQRCodeForDQ,
        /// <summary>
        /// 厨打是否使用小票打印设备
        /// </summary>
        IsKitchenPrintUseTicketPrintDevice,
        /// <summary>
        /// 自动发送串口并口数据
        /// </summary>
        AutoSendSerialAndParallelData,
        /// <summary>
        /// 商品页点击模式
        /// </summary>
        ClickProductMode,
        /// <summary>
        /// Appointment notify switch, separate from AppointmentVoicePlay.
        /// </summary>
        IsAppointmentNotify,
        /// <summary>
        /// 保留单据历史时间（单位小时）
        /// </summary>
        TicketHistoryTime,
        /// <summary>
        /// Stock-template variants of ZeroStockPrint and IsPrintAfterStock.
        /// </summary>
        ZeroStockPrintForStockTemplate,
        IsPrintAfterStockForStockTemplate,
        /// <summary>
        /// 小票序号和日期
        /// </summary>
        TicketOrderIndex, TicketOrderIndexDate,
        /// <summary>
        /// 0未设置;1并口；2串口
        /// </summary>
        PrintTicketSerialPort, PrintTicketParallelPort, TicketPrinterEncoding, TicketPrinterSerialPortBaudRate,
        /// <summary>
        /// 小票是否打印过路费
        /// </summary>
        IsPassProductPrint,
        /// <summary>
        /// 订单是否需填写出品人
        /// </summary>
        ProduceRequired,
        /// <summary>
        /// Switch for socket orders; SocketOrderMealPreparationTime applies to them.
        /// </summary>
        IsOpenSocketOrder,
        /// <summary>
        /// 挂单产品是否需要厨打
        /// </summary>
        IsHangOrderKitchenPrint,
        /// <summary>
        /// 暗黑主题启用通用键盘
        /// </summary>
        IsDarkThemeCommonKeyboard,
        /// <summary>
        /// 是否含有数字键盘
        /// </summary>
        IsCommonKeyboardWithNumber,
        /// <summary>
        /// 价签打印是否横向打印
        /// </summary>
        LablePrintDirection,
        /// <summary>
        /// 产品工作单打印模式
        /// </summary>
        ProductOrderPrintTagLink,
        /// <summary>
        /// Stock display option for items already in stock.
        /// </summary>
        AlreadyStockShowSell,
        /// <summary>
        /// 折扣列表
        /// </summary>
        CustomOrderDiscountRateList,
        /// <summary>
        /// Receipt printing on recharge and scanner type selection.
        /// </summary>
        IsPrintForRecharge,
        ScanCodeMachineType,
        /// <summary>
        /// 首页风格1：在首页功能区显示代客开单，扫码取号，拍照称重按钮，2：显示快捷菜单项 3：显示常用产品设置项  4：显示快捷菜单和常用产品
        /// </summary>
        HomeStyle,
        /// <summary>
        /// Show hotkeys on buttons.
        /// </summary>
        ButtonShowHotKey,
        /// <summary>
        /// 软件字体通用大小
        /// </summary>
        FontSize,
        /// <summary>
        /// Default info and ticket points switches.
        /// </summary>
        DefaultInfo,
        IsPointsForTicket,
        /// <summary>
        /// 餐饮门牌号半成品顺序
        /// </summary>
        SemiFinishedProductDisplayOrder,
        /// <summary>
        /// 是否大屏提示产品订单已取消
        /// </summary>
        IsNoticeProductOrderCancel,
        /// <summary>
        /// Model used to select the RFID printer implementation.
        /// </summary>
        RFIDPrinterModel,
        /// <summary>
        /// 限制条码
        /// </summary>
        ProductForBarcode,
        /// <summary>
        /// Limit by total amount, paired with ProductForBarcode.
        /// </summary>
        ProductForTotalAmount,
        IsShowElectronicScalePanelOnMainPage,
        LabelPrintAddSameProduct,
        IsPrintPackageDetails,
        CustomerDisplayIsShowCustomerInfo,
        IsHardwareAcceleration,
        /// <summary>
        ///宠商首页标题显示风格：1：隐藏标题 2：显示标题
        /// </summary>
        MainStyle,
        /// <summary>
        /// 主界面是否显示客户信息
        /// </summary>
        ShowCustomerInfo,
        /// <summary>
        /// 主界面是否显示导购员信息
        /// </summary>
        ShowGuiderInfo,
        /// <summary>
        /// 主界面是否显示订单标签
        /// </summary>
        ShowOrderTag,
        /// <summary>
        /// 主界面是否显示备注
        /// </summary>
        ShowOrderRemark,
        /// <summary>
        /// 支付界面模式
        /// </summary>
        PaymentUIMode,
        /// <summary>
        /// 自动显示历史支付方式时间范围 单位月
        /// </summary>
        RecommendSetDefaultPaymentMethodTime,
        /// <summary>
        /// 显示历史支付方式作为默认支付方式
        /// </summary>
        DefaultSelectPaymentMethod,
        /// <summary>
        /// 优先使用支付方式
        /// </summary>
        UseDefaultSelectPaymentMethodFirst,
        /// <summary>
        /// 客显展示图片切换时间隔
        /// </summary>
        FreshUpdateTime,
        /// <summary>
        /// 客显图片模式
        /// </summary>
        FreshUpdateModelIsCustom,
        /// <summary>
        /// 客显Media图片
        /// </summary>
        FreshIsVisibilityMedia,
        /// <summary>
        /// 到家服务延迟收银超时毫秒
        /// </summary>
        WebOrderDelayCashier,
        /// <summary>
        /// 收银Pos开启发票打印机
        /// </summary>
        IsInvoicePrinterForCashier,
        /// <summary>
        /// 会员卡开卡是否使用小票打印机
        /// </summary>
        IsPrintForPrivilegeCard,
        /// <summary>
        /// 用券小票打印对应账面消费方式加减
        /// </summary>
        IsPrintSellPromotionCoupon,
        /// <summary>
        /// 添加商品使用多条码
        /// </summary>
        MultiBarcodeInAddInventory,
        /// <summary>
        /// 盘点商品使用多条码
        /// </summary>
        MultiBarcodeInStocktaking,
        /// <summary>
        /// 是否开启dns
        /// </summary>
        IsOpenDns,
        /// <summary>
        /// 用券小票打印打印券明细
        /// </summary>
        IsPrintSellPromotionCouponDetail,
        /// <summary>
        /// 网上订单核销后是否打印条码
        /// </summary>
        IsPrintAfterWebOrderWriteOff,
        /// <summary>
        /// 预约单自动生成手牌号
        /// </summary>
        IsAutoMarkNo,
        /// <summary>
        /// 溯源码必须扫码（禁止手填）
        /// </summary>
        IsMustTraceCode,
        /// <summary>
        /// 模式版本
        /// </summary>
        ModeVersionWebUpdateTime,
        /// <summary>
        /// Mode version value whose web update time is ModeVersionWebUpdateTime.
        /// </summary>
        ModeVersion,
        /// <summary>
        /// 是否启用AI ，默认调用 001
        /// </summary>
        IsOpenAI,
        /// <summary>
        /// AI
        /// </summary>
        AIEngineMode,
        /// <summary>
        /// 智能称重Ai
        /// </summary>
        AutoScanInAIProduct,
        /// <summary>
        /// 智能称重Ai
        /// </summary>
        AutoScanAfterStop,
        /// <summary>
        /// 是否显示智能称重界面
        /// </summary>
        AIIsShowMainForm,
        /// <summary>
        /// 智能称重ai稳定值
        /// </summary>
        AutoScanThresholdInAiProduct,
        /// <summary>
        /// 自动上传年月
        /// </summary>
        LastAutoUploadAIModel,
        /// <summary>
        /// AI recognition score thresholds, the capture rectangle (X, Y, width, height) and payment
        /// voice options.
        /// </summary>
        AIDetectProductScore,
        AIFindProductScore,
        AiRectX,
        AiRectY,
        AiRectWidth,
        AiRectHeight,
        AiBelowScorePayVoice,
        AiCheckOrderPay,
        AutoScanOrderInterval,
        AiPayVoice,
        AIIsStableScan,
        /// <summary>
        /// 添加Ai扫描跳转
        /// </summary>
        ToAiScanView,
        /// <summary>
        /// Ai刷新算法
        /// </summary>
        AiFreshAlgorithm,
        /// <summary>
        /// Threshold for AiFreshAlgorithm.
        /// </summary>
        AiFreshAlgorithmThreshold,
        /// <summary>
        /// AI自动训练
        /// </summary>
        AISacnAutoStudy,
        /// <summary>
        /// AI device identity, edition and scanning parameters.
        /// </summary>
        IsCustomAIProduct,
        AIIsGather,
        AICardModeUpdateTime,
        ScanSpeed,
        ScanShowNumber,
        ScanWeight,
        AIDeviceName,
        AIEdition,
        AIBaseDeviceUserId,
        AIBaseDeviceId,
        AIBaseDeviceEdition,
        AISearchInMain,
        RechargeForBack,
        /// <summary>
        /// 上传商品图片
        /// </summary>
        IsDownloadProductImage,
        /// <summary>
        /// AIMode
        /// </summary>
        AiMode,
        /// <summary>
        /// 是否打印发货单
        /// </summary>
        IsPrintShipOrder,
        /// <summary>
        /// 是否启用自动化口袋
        /// </summary>
        IsUsePocket,
        /// <summary>
        /// Full store web domain value.
        /// </summary>
        StoreWebSizeFullDomain,
        /// <summary>
        /// 开启音效
        /// </summary>
        AllVoicePlay,
        /// <summary>
        /// 提示音等级-为了区分不同这高提示音，扫跟收现金支付成功声音
        /// </summary>
        VoicePlaySPD,
        /// <summary>
        /// 支付时是否需要计算配送费
        /// </summary>
        IsCaculateServiceFeeWhenPaying,
        /// <summary>
        /// Print when a pending order item is deleted.
        /// </summary>
        IsPrintForDeletePendingOrderItem,
        /// <summary>
        /// 临时料号
        /// </summary>
        ShowTemporaryProduct,
        /// <summary>
        /// Require choosing a distribution platform.
        /// </summary>
        IsNeedSelectDistributionPlatform,
        /// <summary>
        /// macAddress ComputerName(PC名称)
        /// </summary>
        ClientDeviceName,
        /// <summary>
        /// TV call-screen address and display options.
        /// </summary>
        TVIpAddress,
        TVMarkFontSize,
        TVShowMark,
        TVShowVideoModule,
        TVMarkRoll,
        TVMarkCall,
        /// <summary>
        /// 修改订单全锁定
        /// </summary>
        CheckOrderEditLock,
        /// <summary>
        /// RFID称重读取
        /// </summary>
        IsUseRFIDBasket,
        /// <summary>
        /// 购物篮类型
        /// </summary>
        RFIDBasketType,
        /// <summary>
        /// 读取类型
        /// </summary>
        RFIDBasketReaderType,
        /// <summary>
        /// 串口号
        /// </summary>
        RFIDBasketPort,
        /// <summary>
        /// 秒
        /// </summary>
        RFIDBasketTime,
        /// <summary>
        /// IP used for RFID synchronisation.
        /// </summary>
        RFIDSyncIp,
        /// <summary>
        /// 标签半成品查询
        /// </summary>
        IsSemiFinishedForTag,
        /// <summary>
        /// 预约单提醒开关
        /// </summary>
       AppointmentVoicePlay,
        /// <summary>
        /// 预约单提醒提前N分钟
        /// </summary>
        AppointmentVoicePlayNum,//预约单提醒提前N分钟
        /// <summary>
        /// 超时小票打印设置
        /// </summary>
        TicketTimeOut,
        /// <summary>
        /// 营业信息统计时间段开始
        /// </summary>
        MainViewBeginTime,
        /// <summary>
        /// 主界面创建预约单是否参入统计,营业信息统计时间段结束
        /// </summary>
        MainViewEndTime,
        /// <summary>
        /// 包装称重小票打印重量
        /// </summary>
        IsPackageWeight,
        /// <summary>
        /// 标签半成品查询
        /// </summary>
        IsProductForTag,
        /// <summary>
        ///  目前调用针打小票打印模块
        ///  001 调用旧版本兼容模式
        ///  002 代理模式-同时兼顾针打打印和驱动打印
        ///  0 针打打印模式
        ///  1 驱动打印模式
        /// </summary>
        TicketPrintModule,
        /// <summary>
        /// 品牌
        /// </summary>
        TicketPrintBrand,
        /// <summary>
        /// 序列号1
        /// </summary>
        TicketPrintSN,
        /// <summary>
        /// 密钥
        /// </summary>
        TicketPrintKey,
        /// <summary>
        /// 备注：是否后台任意打印，（打印不对称需要读秤）
        /// </summary>
        TicketPrintRemark,
        /// <summary>
        /// 打印需要输入对应卡号
        /// </summary>
        TicketPrintCardNo,
        /// <summary>
        /// 餐饮进门牌开启云打印后，除了使用 KitchenTotalPrinterIP 作为目标名称的方式外，还可以使用小票打印设置处理
        /// </summary>
        KitchenTotalCloudPrinter,
        /// <summary>
        ///  餐饮进门牌开启云打印后，是否采用 KitchenTotalPrinterIP 作为目标名称
        /// </summary>
        KitchenTotalPrinterMode,
        /// <summary>
        ///  餐饮进门牌开关驱动打印后，驱动打印方式中的使用打印机名
        /// </summary>
        KitchenTotalDrivePrintName,
        /// <summary>
        /// Keys for KDS, summaries, kitchen print types, host print and RFID devices; several share
        /// one line but each is its own enum member.
        /// </summary>
        IsOpenKDS,
        DailyCashiserSummariesBeginDateTime,
        IsQuickCashierBackMainForm,
        IsEditProdutKitchenPrint,
        SearchProductShowColumn,
        LabelPriceColumnShow,
        WaitMinutesForPrepare,
        ProductEditMode,
        IsPrintInvoiceQRCode,
        KitchenPrintType_All,
        KitchenPrintType_Split,
        IsPrintOnlyDiff,
        StockTakingMode,
        /// <summary>
        /// 是否显示存款
        /// </summary>
        ShowDeposit,
        /// <summary>
        /// OnePushFastPayByCash，是否启用点击一键收款使用现金
        /// </summary>
        IsFastPayByCashEnabled,
        PrintTicketRechargeCardToCard,
        //餐饮智能托盘读卡模式
        CheckRFIDType,
        //餐饮RFID服务配置
        RFIDDeviceName, RFIDDevicePort,
        YCD_RFID_Auto,
        YCD_RFID_AutoScanOrderInterval,
        LargestDenominationCurrency,
        IsHostPrint,
        HostPrintType,
        ConnectCloudHostStatus,
        HostServerStatus,
        IsHostServer, HostConnectStatus,
        RFIDACSDevice,
        RFIDACSDeviceWarnMode,
        PaymentMethodCodesOfSupportQueryCustomer,
        IsDrivePrintForShip,
        DriveTypeForShip,
        ShowTableNumForChineseFood,
        ScanCheckQtyIntoArrival,
        IsZhuanCaiKitchenPrint,
        TableDisplaySetting,
        HostConnMode,
        OutboundOrderPrintNumber,
        IsCustomizeForShoppingcard,
        LastCallTvMark,
        IsWindowChromeEnabled,
        RFIFDoorAlarm,
        OrderDiscountFreeAll,
        ApplicationUpdated,
        CouponUserFastConsume,
        YCDRFIDAutoRead,
        HttpServerPort, HttpServerAutoStart
    }
}
