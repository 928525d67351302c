namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 配置Key枚举
    /// </summary>
    [System.Serializable()]
    public enum SystemSettingKey
    {
        #region 系统常规设置
        /// <summary>
        /// 称类型，boolean型
        /// </summary>
        IsRF,
        /// <summary>
        /// 是否选择了客显
        /// </summary>
        IsCusDisplay,
        /// <summary>
        /// 客显串口
        /// </summary>
        CusDisplaySerialPort,
        /// <summary>
        /// 客显波特率
        /// </summary>
        CusDisplayBaudRate,
        /// <summary>
        /// 打印机类型
        /// </summary>
        IsDrivePrint,
        /// <summary>
        /// 打印机名称
        /// </summary>
        DriveType,
        /// <summary>
        /// 打印机模板
        /// </summary>
        DriveTemplate,
        /// <summary>
        /// 出实物打印份数
        /// </summary>
        TicketPrintNum,
        /// <summary>
        /// 出虚拟单打印份数（预约，储值卡小票）
        /// </summary>
        DisTicketPrintNum,
        /// <summary>
        /// 小票偏左间距参数
        /// </summary>
        TicketPrintSpec,
        /// <summary>
        /// Members take implicit sequential values, and [Serializable] data holds an enum as its
        /// numeric value, so a new key goes at the end; inserting or reordering shifts every later
        /// value.
        /// </summary>
        IsPressureTable,
        TicketPrinterIP,
        IsChildStore,
        IsMerger,
        IsShowRestaurantSearch,
        IsTicketPrinterForCashier,
        /// <summary>
        /// The string overloads of GetValue and Set also address settings by text, so renaming a
        /// member can stop it matching text keys written under the old name.
        /// </summary>
        Industry,
        /// <summary>
        /// 加载排班表的每行行数
        /// </summary>
        ArrangementRowCount,
        /// <summary>
        /// 加载排班表的页面大小
        /// </summary>
        ArrangementPageSize,
        /// <summary>
        /// 自动弹出服务员推荐表格
        /// </summary>
        IsPromptGuider,
        /// <summary>
        /// 订单总金额调节值
        /// </summary>
        TotalAmountOffsetValue,
        /// <summary>
        /// 快捷销售录入方式
        /// </summary>
        QuickAddNoneBarcode,
        /// <summary>
        /// 网络中断临时表启用周期
        /// </summary>
        BrokenNetworkPeriodTime,
        /// <summary>
        /// 服务生超时提示
        /// </summary>
        ServingTimeout,
        /// <summary>
        /// 让程序执行服务生的业绩统计规则
        /// </summary>
        ApplyServingState,
        /// <summary>
        /// 快到好吃提示
        /// </summary>
        ServingEarlyWarning,
        /// <summary>
        /// 标签打印机的名称
        /// </summary>
        LabelDriveName,
        /// <summary>
        /// 是否启用标签打印机
        /// </summary>
        IsLabelDrivePrint,
        /// <summary>
        /// 设置打印机字体的大小、字型
        /// </summary>
        LabelFont,
        /// <summary>
        /// 打印机标签的大小
        /// </summary>
        LabelSize,
        /// <summary>
        /// 合并支持商品标签的打印机
        /// </summary>
        IsMergerLabel,
        /// <summary>
        /// 套餐打印份数按套菜份数打印
        /// </summary>
        LabelPrintQtyFromStock,
        /// <summary>
        /// 启用称重价格取整功能，卖不往上散
        /// </summary>
        IsRevolvingAmount,
        /// <summary>
        /// 出实物打印小票分类配置（建顺热敏打印机横板配置）
        /// </summary>
        TicketFamilies,
        /// <summary>
        /// 出实物打印小票打印规格配置（建顺打印机小票宽度配置）
        /// </summary>
        TicketSize,
        /// <summary>
        /// 已开通平板的门店账号
        /// </summary>
        IsTabletWarning,
        /// <summary>
        /// 小票图片地址
        /// </summary>
        CouponPicUrl,
        /// <summary>
        /// 聚好吃任务所需人数
        /// </summary>
        RequiredAmountOfAllianceTask,
        /// <summary>
        /// 聚好吃任务的巡检时间
        /// </summary>
        AllianceTaskPatrolTime,
        /// <summary>
        /// 主界面模式
        /// </summary>
        HomeMenuMode,
        /// <summary>
        /// 小票流水号的起始序号
        /// </summary>
        SnSeq,
        /// <summary>
        /// 流水号生成的时间
        /// </summary>
        SnRecordTime,
        /// <summary>
        /// 会员生日提醒
        /// </summary>
        CustomerBirthdayRemind,
        /// <summary>
        /// 生日提前提醒天数
        /// </summary>
        CustomerBirthdayCheckDays,
        /// <summary>
        /// 产品扩展功能
        /// </summary>
        IsExtension,
        /// <summary>
        /// 访问主机IP
        /// </summary>
        AccessHostIPInExtension,
        /// <summary>
        /// 是否启用扩展服务中的电子称
        /// </summary>
        IsPressureTableFromExtension,
        /// <summary>
        /// 银联终端号
        /// </summary>
        UnionPayPosId,
        /// <summary>
        /// 银联操作员工号
        /// </summary>
        UnionPayOperId,
        /// <summary>
        /// 银联终端号无提示
        /// </summary>
        UnionPayNoReminder,
        IsPrintQrCodeOfComment,
        /// <summary>
        /// 出后厨打印机IP
        /// </summary>
        KitchenTotalPrinterIP,
        /// <summary>
        /// 会员余额不足是否允许透支
        /// </summary>
        IsAllowOutOfAccount,
        /// <summary>
        /// 客显显示
        /// </summary>
        CustomerDisplay,
        ExistStockTakingProduct,
        /// <summary>
        /// 扫码枪模式
        /// </summary>
        ScanMode,
        /// <summary>
        /// 自助扫码标签宽度
        /// </summary>
        PriceLabelWidth,
        /// <summary>
        /// 自助扫码标签高度
        /// </summary>
        PriceLabelHeight,
        /// <summary>
        /// 自助扫码标签模板
        /// </summary>
        SelectedPriceLabel,
        /// <summary>
        /// 自助扫码标签门店名称
        /// </summary>
        PriceLabelCustomeShopName,
        /// <summary>
        /// 寻呼机编号定义 -- 寻呼机编号模式
        /// </summary>
        GoPagerNum,
        /// <summary>
        /// 自助自动锁屏时间
        /// </summary>
        AutoWinLockedTime,
        /// <summary>
        /// 自助是否自动锁屏
        /// </summary>
        IsOpenAutoWinLocked,
        /// <summary>
        /// 是否交班打印交班信息
        /// </summary>
        IsHandOverPrint,
        /// <summary>
        /// 交班后执行确认打印
        /// </summary>
        PrintConfirmAfterHandover,
        /// <summary>
        /// 美团账号密码
        /// </summary>
        MeiTuanAccountPwd,
        /// <summary>
        /// 点评账号密码
        /// </summary>
        DianPingAccountPwd,
        /// <summary>
        /// 诺米账号密码
        /// </summary>
        NuoMiAccountPwd,
        /// <summary>
        /// 广告播放时数据动态加载分配域名配置，DefaultKey
        /// </summary>
        ReLoadAreaDomainConfig,
        /// <summary>
        /// 小票智能提示文本
        /// </summary>
        IntelligenceText,
        /// <summary>
        /// 统计凭证编号序号范围
        /// </summary>
        TicketTimeSpanSocpe,
        /// <summary>
        /// 是否显示新品
        /// </summary>
        ShowNewProduct,
        /// <summary>
        /// 开启排队功能
        /// </summary>
        IsLineUp,
        /// <summary>
        /// 开启外卖功能
        /// </summary>
        IsTakeOut,
        /// <summary>
        /// 开启外送功能
        /// </summary>
        IsDelivery,
        /// <summary>
        /// 开启店内用餐功能
        /// </summary>
        IsDine,
        /// <summary>
        /// 排队号前缀
        /// </summary>
        LineupPrefix,
        /// <summary>
        /// 是否使用排队功能前进入就餐人数页面
        /// </summary>
        IsEnterPeopelMeals,
        /// <summary>
        /// 排队小票，每桌最大打印人数
        /// </summary>
        LineupMax,
        /// <summary>
        /// 客户端浏览器
        /// </summary>
        ClientBrowser,
        /// <summary>
        /// 是否顾客加单不下单
        /// </summary>
        AdditionalOrderStop,
        /// <summary>
        /// 浮层恢复设置
        /// </summary>
        CheckedRestoreSetting,
        /// <summary>
        /// 桌跟随菜类型分类
        /// </summary>
        ClosedLevelCategory,
        /// <summary>
        /// 终止无效出单 
        /// </summary>
        TicketUploadDiscontinued,
        /// <summary>
        /// 业务提醒弹窗最后提醒时间
        /// </summary>
        NotifiCationLastTime,
        CashFlowPrintCopies,
        /// <summary>
        /// 新零售权限 - 流水号账套存储 - 系统配置存储的Key
        /// </summary>
        StockFlowGlobalUid,
        /// <summary>
        /// 使用的电子秤类型（队产电子榜单,条码电子秤)
        /// </summary>
        ElecScaleType,
        KitchenPrintSpec,
        /// <summary>
        /// 服务生浮层
        /// </summary>
        HomeMenuModeForPopup,
        /// <summary>
        /// 不把商品编码出现在小票
        /// </summary>
        HideSNInTicket,
        /// <summary>
        /// 启用取号门店范围
        /// </summary>
        LineupMin,
        /// <summary>
        /// 采购出入库打印条码
        /// </summary>
        IsPrintForAddInventory,
        /// <summary>
        /// 报表打印份数
        /// </summary>
        PrintReportCopies,
        AutoReceiveNewProductOrder,
        LoopNewOrderNextQueryTime,
        /// <summary>
        /// 导购便签复用
        /// </summary>
        GuiderReuse,
        /// <summary>
        /// 打包后桌台只保留一天
        /// </summary>
        AutoClearUsingTable,
        /// <summary>
        /// 切换了盘点机构
        /// </summary>
        SwitchStockTakingGroup,
        /// <summary>
        /// 自动提交后厨打印
        /// </summary>
        WebOrderAutoKitchen,
        /// <summary>
        /// 自动打印外卖小票
        /// </summary>
        WebOrderAutoDispatching,
        /// <summary>
        /// 自动打印竹单
        /// </summary>
        WebOrderAutoCashier,
        /// <summary>
        /// 自助自动硬件打印押金回执
        /// </summary>
        DepositPrinter,
        /// <summary>
        /// 智能挂单，优化挂单功能
        /// </summary>
        AutoHangOrder,
        /// <summary>
        /// 接收自助机挂单,设置开关若非开，则自助端不允许选择智能挂单，若开启则显示该文字
        /// </summary>
        IsReceiveSelfServiceOrder,
        PlayAdvInOrder,
        /// <summary>
        /// 备单功能
        /// </summary>
        CanPrepare,
        /// <summary>
        /// 自助点单后及时出单
        /// </summary>
        SyncSubmitCustomerOrder,
        /// <summary>
        /// 主推商品名称字体大小
        /// </summary>
        MainProductNameFontSize,
        /// <summary>
        /// 开启语音播报取号信息
        /// </summary>
        VoiceNotifyForWebOrderAutomation,
        /// <summary>
        /// 循环读取充值卡
        /// </summary>
        IsLoopICReader,
        /// <summary>
        /// 收银界面弹出人数页面
        /// </summary>
        PeopelMealsForCashier,
        /// <summary>
        /// 客显跟随购物车
        /// </summary>
        FixShopcartInCustomerDisplay,
        /// <summary>
        /// 广告图片显示风格
        /// </summary>
        AdPicShowStyle,
        /// <summary>
        /// 发挂单时是否传送到自助端（固定是）
        /// </summary>
        AddToSelfHangOrder,
        /// <summary>
        /// 曼岭模式（核对采购商品时，可调整供应商）
        /// </summary>
        SelectSupplierInAddInventory,
        /// <summary>
        /// 自助端主页面（接收外卖及取号面板）
        /// </summary>
        ReceiveNewTakeOrder,
        /// <summary>
        /// 购买会员时自动关闭读卡
        /// </summary>
        IsLoopICReaderInPrepaidCardBuy,
        /// <summary>
        /// 主推商品支持拆单缴费（按照菜品组打印）
        /// </summary>
        SplitOrder,
        /// <summary>
        /// 子口订单重新按默认规则设置拆分标记
        /// </summary>
        SingleProductSplitOrder,
        /// <summary>
        /// 新订单同步,收银端弹窗提示新订单
        /// </summary>
        OpenPopNotifyForWebOrderAutomation,
        /// <summary>
        /// 2007: 优化主页面，加载查询项配置,4.37版本开始的查询项只有三个：电话搜索，快速记账，商品搜索
        /// 有些用户需要一个商品搜索以外，保留的配置项---是否显示属性4
        /// </summary>
        IsShowAttribute4,
        /// <summary>
        /// 盘点丢弃是否打印出货单
        /// </summary>
        PrintDiscardInventory,
        /// <summary>
        /// 做法按组展现,默认0 按条目展现,1按照组
        /// </summary>
        DisplayTasteByGroup,
        /// <summary>
        /// 缺货申请打印要货单
        /// </summary>
        IsProductRequestPrint,
        /// <summary>
        /// 缺货申请打印要货单份数
        /// </summary>
        ProductRequestPrintNum,
        /// <summary>
        /// 商品不足安全库存率（按此项配置的乘商品应该订购数量，则为需求数量）
        /// </summary>
        ProductRequestSafeStockRate,
        /// <summary>
        /// 工作人员自助混单组合出单
        /// </summary>
        CombineHangeOrder,
        /// <summary>
        /// 充值卡二维码
        /// </summary>
        PrintQrCodeInPrepaidCardBuy,
        /// <summary>
        /// 采购入库退货界面赠品显示开关（默认为false）
        /// </summary>
        ShowGiftInAddInventory,
        /// <summary>
        /// 积分消费后发送会员余额提醒
        /// </summary>
        ShowCustomerBalanceNotice,
        /// <summary>
        /// 零库存打印标签(T01开启) 
        /// 定义枚举值 保存时 下面有以下需求
        /// 1.零售的开关是 门店参数
        /// 2.开启后 盘点时 查出来的产品 进盘点库存为0 产品中会有细条件
        /// 3.临时加的产品盘点加进去 即使为0也会打印
        /// 4.作为收银端的开关 会有一段代码 在准备时读取
        /// </summary>
        ZeroStockPrint,
        /// <summary>
        /// Unlike its neighbours this name starts lower-case; a rename changes the text form of the
        /// key, so keep the spelling as it is.
        /// </summary>
        advImageDirectory,
        /// <summary>
        /// 是否开启虚拟键盘
        /// </summary>
        IsKeyboard,
        /// <summary>
        /// 判断是不是第一次登录系统(新增)
        /// </summary>
        IsFirstLogin,
        /// <summary>
        /// 商品标签数据部分
        /// </summary>
        LabelIsData,
        /// <summary>
        /// 商品标签条码部分
        /// </summary>
        LabelIsBarcode,
        /// <summary>
        /// 商品标签商品名称部分
        /// </summary>
        LabelIsProductName,
        /// <summary>
        /// 商品标签售价部分
        /// </summary>
        LabelIsSellPrice,
        /// <summary>
        /// 商品标签会员价格部分
        /// </summary>
        LabelIsCustomerPrice,
        /// <summary>
        /// 商品标签结尾部分
        /// </summary>
        LabelIsEndNote,

        #endregion

        #region 新零售配置信息

        /// <summary>
        /// 新零售窗口状态
        /// </summary>
        RetailWindowState,
        /// <summary>
        /// 新零售网络地址
        /// </summary>
        WSIpAddress,

        #endregion

        /// <summary>
        /// 小票打印之后，能强制停顿的时间，单位秒
        /// </summary>
        PrintPauseTime,
        /// <summary>
        /// 使用的标签打印机,USB
        /// </summary>
        LabelPrinterUSB,
        /// <summary>
        /// 标签打印的带数据项的模板存储，利用注册表存储的键
        /// </summary>
        LabelPrinterRegistryKey,
        /// <summary>
        /// 标签打印机的IP地址
        /// </summary>
        LabelPrinterIP,
        /// <summary>
        /// 标签的纸张尺寸
        /// </summary>
        LablePagerSize,
        /// <summary>
        /// 商品标签打印模板
        /// </summary>
        ProductTagTemplate,
        /// <summary>
        /// 销售标签打印模板
        /// </summary>
        SaleTagTemplate,
        /// <summary>
        /// 价格标签的打印模板
        /// </summary>
        PriceTagTemplate,
        /// <summary>
        /// 条码秤的通讯格式
        /// </summary>
        BarcodeScaleFormat,
        /// <summary>
        /// 条码秤波特率
        /// </summary>
        ElecScaleComBaudRate,
        /// <summary>
        /// 下一次符合条件的查询日期
        /// </summary>
        NextQueryTime,
        /// <summary>
        /// UI 皮肤
        /// </summary>
        CurrentSkin,
        /// <summary>
        /// 广告图片的播放间隔
        /// </summary>
        advSwitchTime,
        /// <summary>
        /// 广告图片切换等待时间
        /// </summary>
        advWaitTime,
        /// <summary>
        /// 广告音频存储的本地路径
        /// </summary>
        advSoundDirectory,
        /// <summary>
        /// 让店内消费出后厨小票
        /// </summary>
        IsTagPrintForDine,
        /// <summary>
        /// 设置界面重复提醒次数
        /// </summary>
        repeatedlyReminded,
        /// <summary>
        /// 产品申请安全库存表
        /// </summary>
        safeMarkDB,
        /// <summary>
        /// 放置的电子秤数量
        /// </summary>
        PressureCount,
        /// <summary>
        /// 指定单次(通过EntityKeys进行查询)接收的最大数量 --兼容之前版本的配置项
        /// </summary>
        MaxSizeOfQuerySyncByEntityKeys,
        /// <summary>
        /// 收银设备名
        /// </summary>
        DeviceSN,
        /// <summary>
        /// 在线支付后台回调服务器密钥
        /// </summary>
        PostBackKey,
        /// <summary>
        /// 使用的标签打印机,USB
        /// </summary>
        UsbPrintName,
        /// <summary>
        /// 标签打印的带数据项的模板存储，利用注册表存储的键
        /// </summary>
        UsbPrintRegistryKey,
        /// <summary>
        /// 网上外卖产生的外卖小票自动打印
        /// </summary>
        IsTicketPrinterForCashierByWebOrder,
        /// <summary>
        /// 网上外卖产生的虚拟外卖小票自动打印
        /// </summary>
        IsDisTicketPrinterForCashierByWebOrder,
        /// <summary>
        /// 忽略磁盘空间不足警告
        /// </summary>
        IngoreOutOfDiskSpace,
        /// <summary>
        /// 采购界面显示属性4
        /// </summary>
        ShowAttribute4InAddInventory,
        /// <summary>
        /// 采购界面小计金额显示/隐藏开关
        /// </summary>
        ShowSubtotalInAddInventory,
        /// <summary>
        /// 采购界面分类名常规显示/隐藏开关
        /// </summary>
        ShowCategoryInAddInventory,
        /// <summary>
        /// 采购界面单位显示/隐藏开关
        /// </summary>
        ShowUnitInAddInventory,
        /// <summary>
        /// 采购界面生产日期显示/隐藏开关
        /// </summary>
        ShowProductionDateInAddInventory,
        /// <summary>
        /// 采购界面有效期至日期常规显示/隐藏开关
        /// </summary>
        ShowExpiryDateInAddInventory,
        /// <summary>
        /// 采购界面保质期常规显示/隐藏开关
        /// </summary>
        ShowShelfLifeInAddInventory,
        /// <summary>
        /// 采购界面最后进价常规显示/隐藏开关
        /// </summary> 
        ShowLastBuyPriceInAddInventory,
        /// <summary>
        /// 采购界面无宝提示
        /// </summary>
        IngoreNoBabyReminder,
        /// <summary>
        /// 配送预约开始时间，原为店内预约，自助系统已设置字段
        /// </summary>
        AppointmentBeginTime,
        /// <summary>
        /// 配送预约结束时间，原为店内预约，自助系统已设置字段
        /// </summary>
        AppointmentEndTime,
        /// <summary>
        /// 连续称重 T01
        /// </summary>
        IsContinuityWeight,
        /// <summary>
        /// 是否始终保持打开配药
        /// </summary>
        IsDefaultGuiderSelector,
        /// <summary>
        /// 第二屏模式
        /// </summary>
        SecondScreenMode,
        /// <summary>
        /// 自助机读秤后自动扫描-自动打印+自动加入购物车
        /// </summary>
        SelfAutoScan,
        /// <summary>
        /// 从顾客电话号码末尾截取位数检查生日问题
        /// </summary>
        ValidEndPhoneNumber,
        /// <summary>
        /// 人脸抓拍与识别摄像头编号
        /// </summary>
        MemberCamera,
        /// <summary>
        /// 显示人脸镜头
        /// </summary>
        ShowMemberCameraView,
        /// <summary>
        /// 会员身份提醒（自助端会员刷脸后，是否有可用优惠券，余额等提醒）
        /// </summary>
        MemberComingNotify,
        /// <summary>
        /// 抓拍图片宽度
        /// </summary>
        FacePicWidth,
        /// <summary>
        /// 抓拍图片高度
        /// </summary>
        FacePicHeight,
        /// <summary>
        /// 商品抓拍摄像头
        /// </summary>
        ProductCamera,
        /// <summary>
        /// 显示商品摄像头
        /// </summary>
        ShowProductCameraView,
        /// <summary>
        /// 商品抓拍图片宽度
        /// </summary>
        ProductPicWidth,
        /// <summary>
        /// 商品抓拍图片高度
        /// </summary>
        ProductPicHeight,
        /// <summary>
        /// 自助付款模式
        /// </summary>
        SelfModePayType,
        /// <summary>
        /// 是否启用会员人脸真数据库识别
        /// </summary>
        MemberRealSearch,
        /// <summary>
        /// 质保期计算方式
        /// </summary>
        QualityGuaranteePeriodRemindCheckDays,
        /// <summary>
        /// RefreshToken
        /// </summary>
        RefreshToken,
        /// <summary>
        /// AccessToken
        /// </summary>
        AccessToken,
        /// <summary>
        /// 验证自主门店API SSL
        /// </summary>
        VerifyStoreApiSSL,
        /// <summary>
        /// 使用数据后面带Token 进行签名和验签
        /// </summary>
        UseDataTokenSignature,
        /// <summary>
        /// 校验本地租户Id和主系统管理服返回的租户Id信息
        /// </summary>
        CheckLocalDeviceAuth,

            /// <summary>
            /// 到货单明细界面 读秤后自动计算件数
            /// </summary>
            IsReadScaleOnArrival,
        /// <summary>
        /// 到货单扫码后，该产品总数是否加1
        /// </summary>
        IsScanningCheckOnArrival,
        /// <summary>
        /// 门店对到货单核对产品效验是否精准(通过产品属性和产品编码)
        /// </summary>
        IsAccurateVerification,
            /// <summary>
            /// 到货单配置指定供货仓库
            /// </summary>
            IsDesignatedSupplyWarehouse,
        /// <summary>
        /// 任意仓库出货是否写明门店
        /// </summary>
        IsWriteTicketRemark,

            /// <summary>
            /// 按产品按属性打印护理记录
            /// </summary>
            IsPrintNursingRecord,
        /// <summary>
        /// 账套设置显示父分类
        /// </summary>
        ShowBigCategroy,

            /// <summary>
            /// 余额不足时显示对应的信息提醒，如金额小于0、金额少于30、金额少于50、金额少于100
            /// </summary>
            BalanceNotEnoughRemind,

            /// <summary>
            /// 允许在要货时修改时长、预计数量
            /// </summary>
            IsEditHoursOnProductRequest,

            /// <summary>
            /// 挂单时获取客户姓名后3位生成挂单牌号
            /// </summary>
            HangOrderIsRemindInputMarkNo,
        /// <summary>
        /// 挂单订单开关,开启则挂单时是否自动生成后3位客户姓名,若开启则用较大的场景区分一切界面的编号
        /// </summary>
        HangOrderAutoMarkNo,
        /// <summary>
        /// 显示通知通告窗口
        /// </summary>
        IsShowInfoNotice,

            /// <summary>
            /// 最后成功登录新生支付注册的时间
            /// </summary>
            LKLCodePayRegisterLoginTime,

        /// <summary>
        /// 开启并台搜索功能
        /// </summary>
        IsOpenMergeTableSearch,
        IsDestinePrinter,     
        /// <summary>
        /// 宠物店加单后是否重打票
        /// </summary>
        IsPrintTicketInPetFoster,
            /// <summary>
            /// 预约打印票据份数
            /// </summary>
            AppointmentTicketPrintNumber,
        /// <summary>
        /// 充值打印票根份数
        /// </summary>
        RechargeTicketPrintNumber,
        /// <summary>
        /// 批发零售使用驱动打票机
        /// </summary>
        IsUseDriverPrintInWholesale,
        /// <summary>
        /// 批发零售使用驱动打印的字体大小
        /// </summary>
        WholesaleTicketPrintDriveType,
        /// <summary>
        /// 合单标签打印的客户名称
        /// </summary>
        PrePackageCustomeShopName,
        /// <summary>
        /// 合单标签所使用的通讯格式
        /// </summary>
        PrePackageBarcodeScaleFormat,
        /// <summary>
        /// 合单标签单据
        /// </summary>
        PrePackageSelectedTemplate,
        /// <summary>
        ///门店自定义启动页开始时间 
        /// </summary>
        ClientSplashScreenEndTime,
        /// <summary>
        ///门店自定义启动页地址 
        /// </summary>
        ClientSplashScreenImageUrl,
            /// <summary>
            ///备货出后厨小票 
            /// </summary>
            PrepareIsKitchenPrint,
            /// <summary>
            ///逆向结账出后厨小票 
            /// </summary>
            ReverseCheckoutIsKitchenPrint,
        /// <summary>
        /// 快捷收营
        /// </summary>
        RapidCashier,

        /// <summary>
        /// 建档摄像头分辨率
        /// </summary>
        ProductCameraResolution,
        /// <summary>
        /// AI-图像识别开启状态
        /// </summary>
        ProductImageRecognition,

        /// <summary>
        /// 允许跨门店打印(先进先出)
        /// </summary>
        IsUseCrossStorePrint,
        /// <summary>
        /// 跨门店打印份数
        /// </summary>
        TransferPrintNum,
        /// <summary>
        /// 是否将产品保质期单位为天的商品折算成其它单位进行进行保质期计算
        /// </summary>
        IsTransferUnit,
        /// <summary>
        /// 销售时如果是保质期计算方式为天,检查当前产品基本单位，并根据此处配置的单位折算保质期
        /// </summary>
        TransferUnitType,

        /// <summary>
        /// 连接接读卡器波特率
        /// </summary>
        CardDeviceBaudRate,
        /// <summary>
        /// 连接读卡器端口号
        /// </summary>
        CardDevicePort,
        /// <summary>
        /// 接读卡器连接方式
        /// </summary>
        CardReadMode,
        /// <summary>
        /// 相应操作方式的密钥
        /// </summary>
        RFCardKey,
        /// <summary>
        /// 使用扇区块读取方式
        /// </summary>
        CardSectorBlockDataType,
        /// <summary>
        /// 接入的设备型号
        /// </summary>
        CardDeviceType,
        /// <summary>
        /// CMK1028卡号存储所在的扇区
        /// </summary>
        CardNumberBlock,
        /// <summary>
        /// cmk1028卡号所在扇区
        /// </summary>
        CardNumberSector,
        /// <summary>
        /// 接触式sle4442最高数据地址
        /// </summary>
        CardSLE4442DataEndPoint,
        /// <summary>
        /// 接触式sle4442起始数据地址
        /// </summary>
        CardSLE4442DataStartPoint,
        /// <summary>
        /// 出库后打印出货单
        /// </summary>
        IsPrintAfterStock,
        /// <summary>
        /// 充值小票不打印卡号信息
        /// </summary>
        RechargeIsNotPrintCardNumber,
        /// <summary>
        /// 连接银联扫码盒的方式
        /// </summary>
        SelectedPayDevice,
        /// <summary>
        /// 扫码盒IP
        /// </summary>
        PayDeviceIP,
        /// <summary>
        /// 扫码盒网络端口
        /// </summary>
        PayDevicePort,
        /// <summary>
        /// 连接扫码盒串口号
        /// </summary>
        PayDeviceSerialPort,
        /// <summary>
        /// 扫码盒串口名
        /// </summary>
        PayDeviceSerialPortName,
        /// <summary>
        /// 扫码盒通讯波特率
        /// </summary>
        PayDeviceBaudRate,
        /// <summary>
        /// 配送小票打印机地址
        /// </summary>
        ShipPrinterIP,
        /// <summary>
        /// 收银端打印标签
        /// </summary>
        IsCashierPrintLabel,
        /// <summary>
        /// 挂单时打印标签
        /// </summary>
        IsHangOrderPrintLabel,
        /// <summary>
        /// 人脸摄像头分辨率
        /// </summary>
        FaceCameraResolution,
        /// <summary>
        /// 人脸摄像头的工作模式
        /// </summary>
        FaceCameraMode,
        /// <summary>
        /// 隐藏门店品牌编号
        /// </summary>
        HideBrandNumber,
        /// <summary>
        /// 打印销售流水显示上次金额
        /// </summary>
        ShowLastAmount,
        /// <summary>
        /// 休闲宠物馆加载导购员缓存
        /// </summary>
        IsLoadGuiderListCacheForLeisure,
        /// <summary>
        /// 指定小票打印机
        /// </summary>
        PrintDevice,
        ElectionicPriceTagDeviceUrl,
            /// <summary>
            /// 汉大小票显示门店编号
            /// </summary>
            HanShowStoreCode,
             /// <summary>
             /// 显示客户门店编号
             /// </summary>
            HanShowCustomerStoreCode,
            /// <summary>
            /// 电子价签连接模式
            /// </summary>
            ElectionicPriceTagDeviceType,
            /// <summary>
            /// 预约单出后厨小票
            /// </summary>
            IsDirectKitchenPrintForAppointmennt,
            /// <summary>
            /// AI人脸扫毛量
            /// </summary>
            ImageRecognitionRemainingTimes,
            BarcodeFormatApparel,
            IsBarcodeFormatApparel,
            /// <summary>
            /// 调拨前称重，调拨后确认
            /// </summary>
            IsReadScaleOnTransfer,
        /// <summary>
        /// 配送默认的配送方式
        /// </summary>
        ShunFengDefaultType,
        /// <summary>
        /// 顺丰快递
        /// </summary>
        IsShunFengDefaultType,
        /// <summary>
        /// 产品建档尺寸信息配置，规格（S,M,L),不超过10个
        /// </summary>
        ProductSize,
        /// <summary>
        /// 排队小票和分类相关的设置
        /// </summary>
        QuickCashier,
        /// <summary>
        /// 购买宠物时，寄样地点必须为氧光
        /// </summary>
        IsRemiandSelectGuiderForPet,

        /// <summary>
        /// This sits beside WSIpAddress rather than replacing it, so both keys can hold values at
        /// once.
        /// </summary>
        NewWSIpAddress,
        NewWSPort,

        AIDistinguishFaceCount,
        IsOpenKeyboardOnRefundProduct,
        AppointmentTakeStore,
        AppointmentProductionStore,
        IsDisableEditCustomerNumberWhenAddCustomer,
        IsProductRequestListOrderSpecifiedArriveTime,
        /// <summary>
        /// 页签数据默认使用补货模板
        /// </summary>
        IsDefaultUseProductRequestTemplate,
        /// <summary>
        /// 微信收款的渠道
        /// </summary>
        WechatPayChannel,
        /// <summary>
        /// 支付宝收款的渠道default
        /// </summary>
        AlipayChannel,
        /// <summary>
        /// Entries must stay unique by name; a duplicate name would not compile, and a
        /// near-duplicate spelling would be a separate setting.
        /// </summary>
        DiscardInventoryPrintNumber,
        SectorBlockDataSpecifyTerminator,
        /// <summary>
        /// 蛋糕预约单金额大于总价格
        /// </summary>
        IsPreAmountAllowLargerThanTotalAmountForBakingAppoint,
        KitchenPrintAsShipTemp,
        IsShowProductThumbnailOnMainPage,
        /// <summary>
        /// 是否合并相同做法的商品
        /// </summary>
        IsMergeSamePassproduct,
        /// <summary>
        /// 超市模式
        /// </summary>
        OldManMode,
        /// <summary>
        /// 是否打印美容单
        /// </summary>
        PrintBeautyList,
        /// <summary>
        /// 美容单连接打印机名称
        /// </summary>
        PetBeautyListPrinterName,
        /// <summary>
        /// 没实现adjust，必须分离到达日期，要不然报错
        /// </summary>
        UseOrderBySpecifiedArriveTimeOnArrival,
        /// <summary>
        /// 电话前8位检查生日问题
        /// </summary>
        CustomerPhoneCheck,
        IsPlayCashMsg,
        /// <summary>
        /// 宠物疾病疗理合单，速查一代魔改
        /// </summary>
        PetDiagnosisMerge,
        /// <summary>
        /// AI引擎切换 0原厂，1湿猫，2木卫
        /// </summary>
        AIEngineMode,
        HostRSAPrivateKey,
        /// <summary>
        /// 明细支付等于销售
        /// </summary>
        IsSaleAmountShowPaymentDetails,
        /// <summary>
        /// 收银等于订单
        /// </summary>
        IsPaymentShowOrderDetails,
        /// <summary>
        /// 明细支付等于销售-不含卡金额
        /// </summary>
        IsSaleAmountWithoutCardSaleShowPaymentDetails,
        /// <summary>
        /// 明细支付等于充值
        /// </summary>
        IsRechargeShowPaymentDetails,
        /// <summary>
        /// 飞己凭证名称
        /// </summary>
        FeiJiInvoiceCertificateName,
        /// <summary>
        /// 飞己的密钥
        /// </summary>
        FeiJiInvoiceApiPAC,
        /// <summary>
        /// 开票选中类型
        /// </summary>
        SelectedInvoiceType,
        /// <summary>
        /// PC端的deviceId
        /// </summary>
        DeviceId,
        /// <summary>
        /// 对于火星醋 会变，所以需要存储一个浮动的密钥
        /// </summary>
        RFCardKeyMode,
            /// <summary>
            /// 预约订单显示方式
            /// </summary>
            FilterAppointmentOrderMode,
            /// <summary>
            /// 客显大小
            /// </summary>
            CustomerDisplaySize,
            /// <summary>
            /// 默认半成品在没有包材的情况下默认出一份号码小票
            /// </summary>
            SemiFinishedProductPrintTicketNum,
            /// <summary>
            /// 挂单后退出程序自动关闭挂单窗口
            /// </summary>
            AutoHangOverExitApplication,
            /// <summary>
            ///是否已打开过引导提示
            /// </summary>
            IsShowedSearchGuideImg,
            /// <summary>
            /// 清单是否有时间限制
            /// </summary>
            ClearTicketLimitTime,
            /// <summary>
            /// 清单次数限制
            /// </summary>
            ClearTicketTimes,
            /// <summary>
            /// 清单清除密码
            /// </summary>
            ClearTicketLimitPassword,
            /// <summary>
            /// 推送接收门店流水数据
            /// </summary>
            IsReceiveFlowInfo,
            /// <summary>
            /// 桌墩美容单自动预约和自动确约单
            /// </summary>
            AppointmentAutomation,
            /// <summary>
            /// 现金支付无需输入金额
            /// </summary>
            NotInputAmountOnCash,
            /// <summary>
            /// 自定义支付无需输入支付金额
            /// </summary>
            NotInputAmountOnCustomPay,
            /// <summary>
            /// 储值卡不授权无需输入支付方式开启关闭
            /// </summary>
            NotInputAmountOnStoredValueCard,
            /// <summary>
            /// 设置现金支付金额开关
            /// </summary>
            AutoSetCashPayAmount,
            /// <summary>
            /// 自动设置开启或关闭储值卡不授权自动支付
            /// </summary>
            AutoSetDepositMode,
            /// <summary>
            /// 重置挂单设置
            /// </summary>
            Restorehotkey,
            /// <summary>
            /// 更换桌位打印详细单
            /// </summary>
            IsChangeTablePrintDetail,
            /// <summary>
            /// 预约订单显示方式
            /// </summary>
            AppointmentSelectMode,
            /// <summary>
            /// 开启预约牌
            /// </summary>
            IsAppointmentTicketPrint,
            /// <summary>
            /// 开启加工牌
            /// </summary>
            IsProductionPrintDetail,
        /// <summary>
        /// 延时加工牌
        /// </summary>
        IsDelayedProductionPrintDetail,
            /// <summary>
            /// 出立即产品加工牌
            /// </summary>
            IsPrintDelayedProducts,
            /// <summary>
            /// 账单打印中菜品按照指定份数一组切断
            /// </summary>
            BillPrintAreaRange,
            /// <summary>
            /// 显示桌台与接收新订单的列表
            /// </summary>
            IsReceiveNewOrderPrintTicket,
            /// <summary>
            /// 接收新订单的打印份数
            /// </summary>
            ReceiveNewOrderPrintNumber,
            /// <summary>
            /// 加工牌包含系统单号数据
            ///  由于疗程开始也需要该属性勾选了不仅要加工牌包含系统单号。
            /// </summary>
            IsNeedInputFengNiaoData,
        /// <summary>
        /// 蜂鸟取餐通知,开启右侧区域显示数据
        /// </summary>
        IsPushSocketOrderTakeFoodNotice,
            /// <summary>
            /// 预约小票显示提示通知时长
            /// </summary>
            AppointmentNoticeTime,
            /// <summary>
            /// 预约界面美容师关联的操作台，必须先选择操作台再选择美容师
            /// </summary>
            IsMustChooseStation,
            /// <summary>
            /// 商品选择时因库存不足选择临时商品是否在购物车中显示
            /// </summary>
            ShowTemporaryProduct,
            /// <summary>
            /// 启用深色主题常规键盘
            /// </summary>
            IsDarkThemeCommonKeyboard,
            /// <summary>
            /// 常规键盘带数字面板
            /// </summary>
            IsCommonKeyboardWithNumber,
            /// <summary>
            /// 厨房小票和收银打印票共用同一台打印机
            /// </summary>
            IsKitchenPrintUseTicketPrintDevice,
    }
}
