/*
 * Registers the host service's object graph with the shared InstanceFactory.Current container by
 * binding infrastructure types, repository interfaces and service interfaces to concrete classes
 * through factory lambdas. Maps is the single entry point. It first registers the logger, client
 * context, sync dialog handler and connection-mode tool, then calls MapRepositorys and then
 * MapServices, all inside one try block. The class keeps no fields, so the only state involved is
 * the container itself. Most entries are unnamed one-to-one bindings. A few service interfaces get
 * several implementations told apart by a name string, one interface is forwarded to another with
 * MapKeyToKey, and three service classes come from PaymentModule through the using aliases at the
 * top of the file.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostService.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PaymentServices = PeltaLin.PaymentModule.Implementations.PaymentServices;
using ThirdPayServices = PeltaLin.PaymentModule.Implementations.ThirdPayServices;
using ShoppingCardServices = PeltaLin.PaymentModule.Implementations.ShoppingCardServices;

namespace PeltaLin.HostService
{
    /// <summary>
    /// Has no fields and no constructor logic, so every instance behaves the same and all effects
    /// land in InstanceFactory.Current. Calling Maps more than once repeats every registration.
    /// What that does depends on how the container treats a type that is mapped again, which this
    /// class does not control.
    /// </summary>
    internal class ObjectsContainerConfig
    {
        /// <summary>
        /// Performs all registrations in a fixed order. Anything resolved from the container before
        /// this runs, or after it stops early, will not find the mappings made below. Each
        /// registration passes a lambda containing the `new` expression rather than a built object,
        /// so this code itself constructs none of the mapped classes.
        /// </summary>
        internal void Maps()
        {
            // A single try block covers everything. A throw from any registration skips every
            // registration after it, including the whole of MapRepositorys or MapServices if they
            // have not run yet.
            try
            {
                // The logger is the first mapping inside the try block. Its final argument is
                // true, as for ClientContext and ConnModeTool below, while every repository and
                // service mapping passes false. Whatever the container does with that flag
                // therefore sets these few entries apart from the rest.
                InstanceFactory.Current.MapDelegate<ILogger>(() => new Log4NetWrapper(), null, true);
                // ClientContext is mapped as a class type rather than an interface. The lambda's
                // HostClientContext must convert implicitly to ClientContext, so it is that type
                // or derives from it. Code resolving ClientContext through this delegate receives
                // a HostClientContext.
                InstanceFactory.Current.MapDelegate<ClientContext>(() => new HostClientContext(), null, true);
                // ISyncDialogHander and ConnModeTool are the only two registrations that go
                // through MapDelegateIfNotExit instead of MapDelegate. The method name says an
                // existing mapping is left alone. If so, a handler or mode tool placed in the
                // container before Maps runs takes precedence over the defaults given here. The
                // dialog handler passes false as its flag, unlike the mode tool next to it.
                InstanceFactory.Current.MapDelegateIfNotExit<ISyncDialogHander>(() => new SyncDialogHander(), null, false);
                // Resolving ConnModeTool through this mapping yields OfflineConnModeTool. The flag
                // is true, matching the logger and client context rather than the other
                // MapDelegateIfNotExit call above.
                InstanceFactory.Current.MapDelegateIfNotExit<ConnModeTool>(() => new OfflineConnModeTool(), null, true);    //写死：默认为脱机模式
                // Repositories are registered before services. Because one exception ends the
                // whole sequence, a failure inside MapRepositorys leaves no service mapped at all.
                // A failure inside MapServices keeps every repository mapping but loses the
                // services after the failing one.
                MapRepositorys();
                MapServices();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so Maps returns normally and its
                // caller cannot tell that registration stopped partway. Exception.ToString()
                // includes the exception type, message, stack trace and any inner exceptions, so
                // the log entry shows which mapping threw.
                LoggerFactory.GetLogger().ErrorAsync("初始化ObjectsContainer的时候出！" + ex.ToString());
            }
        }

        /// <summary>
        /// Every mapping here passes null as the name and false as the flag, and each lambda builds
        /// its repository with a parameterless `new`. Each class therefore needs a constructor
        /// callable without arguments, either parameterless or with all parameters optional.
        /// Swapping an implementation means changing only the class inside the matching lambda.
        /// </summary>
        private void MapRepositorys()
        {
            InstanceFactory.Current.MapDelegate<IProductAttributeRepository>(() => new ProductAttributeRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductImageRepository>(() => new ProductImageRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductReminderRepository>(() => new ProductReminderRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductRepository>(() => new ProductRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductUnitRepository>(() => new ProductUnitRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductPriceScheduleRepository>(() => new ProductPriceScheduleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductCategoryDisRepository>(() => new ProductCategoryDisRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IApiConfigRepository>(() => new ApiConfigRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IAreaDomainRepository>(() => new AreaDomainRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICouponRepository>(() => new CouponRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICustomerPassProductRepository>(() => new CustomerPassProductRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICustomerTagRepository>(() => new CustomerTagRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICustomerBabyTagRepository>(() => new CustomerBabyTagRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IGuiderRepository>(() => new GuiderRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IHangOrderRepository>(() => new HangOrderRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ILabelPrintingTemplateRepository>(() => new LabelPrintingTemplateRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ILocalDeviceRepository>(() => new LocalDeviceRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IOwnerRepository>(() => new OwnerRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPaymentRepository>(() => new PaymentRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPrepaidCardRepository>(() => new PrepaidCardRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductOrderRepository>(() => new ProductOrderRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISelfServiceSettingRepository>(() => new SelfServiceSettingRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IServiceProjectTypeRepository>(() => new ServiceProjectTypeRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IShoppingCardRepository>(() => new ShoppingCardRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IShoppingCardRuleRepository>(() => new ShoppingCardRuleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISyncImageRepository>(() => new SyncImageRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISyncRepository>(() => new SyncRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISystemSettingRepository>(() => new SystemSettingRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => new UserConfigRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserPrinterRepository>(() => new UserPrinterRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IWxCardConfigRepository>(() => new WxCardConfigRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IActivatePrepaidCardRepository>(() => new ActivatePrepaidCardRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IActivatePrepaidCardListRepository>(() => new ActivatePrepaidCardListRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICustomerPassProductSaleRepository>(() => new CustomerPassProductSaleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IHotKeyRepository>(() => new HotKeyRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPassProductRepository>(() => new PassProductRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPassProductItemRepository>(() => new PassProductItemRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IMenuItemsRepository>(() => new MenuItemsRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserLabelPrinterRepository>(() => new UserLabelPrinterRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICateRepository>(() => new CateRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISocketOrderPayinfosRepository>(() => new SocketOrderPayinfosRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductCategoriesRepository>(() => new ProductCategoriesRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IBarcodeScaleDeviceRepository>(() => new BarcodeScaleDeviceRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISupplierRepository>(() => new SupplierRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICategoryRepository>(() => new CategoryRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUsingTableRepository>(() => new UsingTableRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductColorSizeRepository>(() => new ProductColorSizeRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IRestaurantTableRepository>(() => new RestaurantTableRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ITicketPaymentRepository>(() => new TicketPaymentRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ITicketRepository>(() => new TicketRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IDataBaseForTestRepository>(() => new DataBaseForTestRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICashierAuthRepository>(() => new CashierAuthRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICashCouponRepository>(() => new CashCouponRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductRapiCashierRepository>(() => new ProductRapiCashierRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IGiftPackageRepository>(() => new GiftPackageRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductPriceRepository>(() => new ProductPriceRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserOperationReasonRepository>(() => new UserOperationReasonRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IGiftPackageSaleRepository>(() => new GiftPackageSaleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IKdsLogRepository>(() => new KdsLogRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IRestaurantKdsProcessProductRepository>(() => new RestaurantKdsProcessProductRepository(), null, false);
            // The fully qualified interface name pins this mapping to the IKdsHistoryRepository in
            // the Printer.Kds namespace. Resolving that exact interface type is what reaches
            // KdsHistoryRepository.
            InstanceFactory.Current.MapDelegate<PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds.IKdsHistoryRepository>(() => new KdsHistoryRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IAIProductRepository>(() => new AIProductRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICashierRepository>(() => new CashierRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICashierResultRepository>(() => new CashierResultRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IVersionOptionRepository>(() => new VersionOptionRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductBatchRepository>(() => new ProductBatchRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IRechargeRepository>(() => new RechargeRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductRequestTemplateRepository>(() => new ProductRequestTemplateRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IAppLogRepository>(() => new AppLogRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISocketOrderItemGuiderRepository>(() => new SocketOrderItemGuiderRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductAttributePackageRepository>(() => new ProductAttributePackageRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IRetailVersionGridColumnRepository>(() => new RetailVersionGridColumnRepository(), null, false); // 小票模式（零售版）自定义列表字段2023.09.14
            InstanceFactory.Current.MapDelegate<IProducerRepository>(() => new ProducerRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPromotionRuleRepository>(() => new PromotionRuleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserOptionRepository>(() => new UserOptionRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IReportRepository>(() => new ReportRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICutsomerRepository>(() => new CutsomerRepository(), null, false);
            // IPrintTaskRepository is backed by PrintHistoryRepository, the same class used for
            // IPrintHistoryRepository on the next line. Each lambda calls `new` separately, so
            // these two delegates do not hand out one shared object. Changing
            // PrintHistoryRepository changes the behaviour behind both interfaces.
            InstanceFactory.Current.MapDelegate<IPrintTaskRepository>(() => new PrintHistoryRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPrintHistoryRepository>(() => new PrintHistoryRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductTagMappingRepository>(() => new ProductTagMappingRepository(), null, false);//2024.03.01，商品标签映射对象
            InstanceFactory.Current.MapDelegate<IMessageNoticeSettingRepository>(() => new MessageNoticeSettingRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IIncomeExpensesRepository>(() => new IncomeExpensesRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPromotionComboRepository>(() => new PromotionComboRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IOrderOperateHistoryRepository>(() => new OrderOperateHistoryRepository(), null, false);
            InstanceFactory.Current.MapDelegate<INotifyFlagRepository>(() => new NotifyFlagRepository(), null, false); //2024.03.29，通知标记对象
            InstanceFactory.Current.MapDelegate<INotifyRecordsRepository>(() => new NotifyRecordsRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IAppointmentPaymentRepository>(() => new AppointmentPaymentRepository(), null, false); //2024.03.29，预约单支付方式对象
            // IPrintSettingsConfiguration sits in the repository list but maps to
            // PrintDataProvider. The interface and class names do not match, so a search for a
            // class named after the interface will not find its implementation.
            InstanceFactory.Current.MapDelegate<IPrintSettingsConfiguration>(() => new PrintDataProvider(), null, false);
            InstanceFactory.Current.MapDelegate<IClientPrinterRepository>(() => new ClientPrinterRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductRequestTemplateRepository>(() => new ProductRequestTemplateRepository(), null, false); //2024.03.25， 增加商品加退货模板对象
            InstanceFactory.Current.MapDelegate<ICustomerPointExchangeAmountRepository>(() => new CustomerPointExchangeAmountRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IStoreInfoRepository>(() => new StoreInfoRepository(), null, false); //门店信息表对象
            InstanceFactory.Current.MapDelegate<IAIProductImageRepository>(() => new AIProductImageRepository(), null, false); //2024.04.25
            InstanceFactory.Current.MapDelegate<ITableStatusRepository>(() => new TableStatusRepository(), null, false);//2024.04.22.超市版--开放式
            InstanceFactory.Current.MapDelegate<IRestaurantAreaRepsoitory>(() => new RestaurantAreaRepsoitory(), null, false);//2024.04.22.超市版--开放式
            InstanceFactory.Current.MapDelegate<IProductArrivalRepository>(() => new ProductArrivalRepository(), null, false); //2024.05.16
            InstanceFactory.Current.MapDelegate<ITicketExtRepository>(() => new TicketExtRepository(), null, false);//2024.06.26. 增加小票信息表
            // Neither ICustomerPayUpgradeCategory nor CustomerPayUpgradeCategory carries the
            // Repository suffix, even though this mapping is made alongside the other
            // repositories. Search for the names as they stand when tracing this binding.
            InstanceFactory.Current.MapDelegate<ICustomerPayUpgradeCategory>(() => new CustomerPayUpgradeCategory(), null, false);//2024.06.26. 增加客户缴费&升級合同关联分类表
            InstanceFactory.Current.MapDelegate<IPendingOrderRepository>(() => new PendingOrderRepository(), null, false); //2024.10.27. 增加待确认单对象
            InstanceFactory.Current.MapDelegate<IProductAttributeForClothingRepository>(() => new ProductAttributeForClothingRepository(), null, false); //2024.11.04. 增加服饰属性对象
            InstanceFactory.Current.MapDelegate<ITicketItemRepository>(() => new TicketItemRepository(), null, false);//2024.11.22. 增加小票明细表
            InstanceFactory.Current.MapDelegate<INotificationStatusRepository>(() => new NotificationStatusRepository(), null, false); //2024.07.29. 付款通知数据表
            InstanceFactory.Current.MapDelegate<IBarcodeRuleRepository>(() => new BarcodeRuleRepository(), null, false); //2024.12.11. 增加自动销条码对象
            InstanceFactory.Current.MapDelegate<IAppointmentTableStatusRepository>(() => new AppointmentTableStatusRepository(), null, false); //2024.12.26. 增加台位状态映射对象
            InstanceFactory.Current.MapDelegate<IAttributeCustomRepository>(() => new AttributeCustomRepository(), null, false); //2025.01.20. 增加属性组合对象
            InstanceFactory.Current.MapDelegate<IPetHospitalRepository>(() => new PetHospitalRepository(), null, false); //2025.02.14. 增加宠物医院(主治医师)对象
            InstanceFactory.Current.MapDelegate<IUnionPayResultRepository>(() => new UnionPayResultRepository(), null, false); //2025.02.17. 银联支付结果对象
            InstanceFactory.Current.MapDelegate<IOrderNoteQuickPhrasesRepository>(() => new OrderNoteQuickPhrasesRepository(), null, false); //2025.02.19.增加订单备注快捷短语
            InstanceFactory.Current.MapDelegate<IServiceFeeRepository>(() => new ServiceFeeRepository(), null, false); //2025.02.25.增加服务费数据
            InstanceFactory.Current.MapDelegate<IPendingOrderItemRepository>(() => new PendingOrderItemRepository(), null, false); //2025.03.04.增加待确认单子项对象
            InstanceFactory.Current.MapDelegate<IProductStockOccupationRepository>(() => new ProductStockOccupationRepository(), null, false); //2025.03.18. 增加商品库存预占对象
            InstanceFactory.Current.MapDelegate<ISelfServiceOrderRepository>(() => new SelfServiceOrderRepository(), null, false); //2025.04.02. 增加自助/共享超市表
            InstanceFactory.Current.MapDelegate<IProductBrandRepository>(() => new ProductBrandRepository(), null, false); //2025.04.09. 增加品牌管理对象
            InstanceFactory.Current.MapDelegate<IProductTagRepository>(() => new ProductTagRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductExtendedPropertyRepository>(() => new ProductExtendedPropertyRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IBusinessCacheRepository>(() => new BusinessCacheRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IStockRepository>(() => new StockRepository(), null, false); //2025.05.09. 库存
            InstanceFactory.Current.MapDelegate<ISelfServiceOrderPayOnlineRepository>(() => new SelfServiceOrderPayOnlineRepository(), null, false); //2025.05.16.联机
            InstanceFactory.Current.MapDelegate<IProductCommonAttributeRepository>(() => new ProductCommonAttributeRepository(), null, false); //2025.06.23. 增加属性分类对象
            InstanceFactory.Current.MapDelegate<IInvoiceUserSettingRepository>(() => new InvoiceUserSettingRepository(), null, false); //2025.06.30. 增加商家发票设置对象
            InstanceFactory.Current.MapDelegate<IAIOperationLogRepository>(() => new AIOperationLogRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IChainStoreReceiveSheetRepository>(() => new ChainStoreReceiveSheetRepository(), null, false); //门店对应收据mapping表
            InstanceFactory.Current.MapDelegate<ISemiFinishedProductRepository>(() => new SemiFinishedProductRepository(), null, false); //半成品配置表对象
            InstanceFactory.Current.MapDelegate<IPrepaidCardRefundRepository>(() => new PrepaidCardRefundRepository(), null, false); //预誌退款(销储值转账)
            InstanceFactory.Current.MapDelegate<IUserPrintTemplateRepository>(() => new UserPrintTemplateRepository(), null, false); // 标签打印模板记录
            InstanceFactory.Current.MapDelegate<IUsbPrintDevicesConfigRepository>(() => new UsbPrintDevicesConfigRepository(), null, false); // USB打印独立模板表（USB小票、USB厨打、USB标签）
            InstanceFactory.Current.MapDelegate<IProductPackageRepository>(() => new ProductPackageRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPromotionComboCategoryRepository>(() => new PromotionComboCategoryRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IProductAddFailOrderRepository>(() => new ProductAddFailOrderRepository(), null, false);
            // The partly qualified class name is resolved from the enclosing PeltaLin namespace
            // outward, so it names
            // PeltaLin.Domain.Repositories.CouponUsageFailedHistoryRepository. This pins the
            // implementation to that namespace rather than leaving it to the imported
            // Implementations namespace.
            InstanceFactory.Current.MapDelegate<ICouponUsageFailedHistoryRepository>(() => new Domain.Repositories.CouponUsageFailedHistoryRepository(), null, false);//20250811 插入传入券核销失败历史对象
            InstanceFactory.Current.MapDelegate<IAppointmentRepository>(() => new AppointmentRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IChargeOrderRepository>(() => new ChargeOrderRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IPrivilegeCardRuleRepository>(() => new PrivilegeCardRuleRepository(), null, false);
            // As with the coupon-usage mapping above, Domain.Repositories resolves to
            // PeltaLin.Domain.Repositories from the enclosing namespace. This fixes which
            // ProductTraceabilityCodeRepository class is constructed.
            InstanceFactory.Current.MapDelegate<IProductTraceabilityCodeRepository>(() => new Domain.Repositories.ProductTraceabilityCodeRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISocketOrderPackageRepository>(() => new SocketOrderPackageRepository(), null, false);//2025.08.23  socketOrderPackage(套餐定制选项计算价格=1后动态生成)
            InstanceFactory.Current.MapDelegate<IGuestRepository>(() => new GuestRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ICustomerPointRuleRepository>(() => new CustomerPointRuleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserBrandNoRuleRepository>(() => new UserBrandNoRuleRepository(), null, false); //增加商品货号规则设置对象
            InstanceFactory.Current.MapDelegate<IProductExtBarcodesRepository>(() => new ProductExtBarcodesRepository(), null, false);  //SKU条码对象
            InstanceFactory.Current.MapDelegate<IServiceExpirationLogRepository>(() => new ServiceExpirationLogRepository(), null, false); //服务当场过期手动操作记录
            InstanceFactory.Current.MapDelegate<ISelfTakeLocationRepository>(() => new SelfTakeLocationRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISyncProductPackRepository>(() => new SyncProductPackRepository(), null, false); //商品套餐(下载)
            InstanceFactory.Current.MapDelegate<IRFIDProductBindingRepository>(() => new RFIDProductBindingRepository(), null, false); //RFID标签绑定商品表
            InstanceFactory.Current.MapDelegate<IBarcodeDataFormatRepository>(() => new BarcodeDataFormatRepository(), null, false); //条码格式
            InstanceFactory.Current.MapDelegate<ISocketOrderRepository>(() => new SocketOrderRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ISocketOrderItemTakeAwaySubitemRepository>(() => new SocketOrderItemTakeAwaySubitemRepository(), null, false); // 网单外卖套餐子项（SocketOrderRepository入库时写入）
            InstanceFactory.Current.MapDelegate<IPendingOrderTemporaryRepository>(() => new PendingOrderTemporaryRepository(), null, false);//零售版--临时单
            InstanceFactory.Current.MapDelegate<IHangOrderOnlineRepository>(() => new HangOrderOnlineRepository(), null, false);//零售版--联机挂起缓存表
            InstanceFactory.Current.MapDelegate<IThirdCouponInfoRepository>(() => new ThirdCouponInfoRepository(), null, false);//20250804 第三方券资料
            InstanceFactory.Current.MapDelegate<IAutoSellOffRepository>(() => new AutoSellOffRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserLocalizationRepository>(() => new UserLocalizationRepository(), null, false);// 门店本地化
            InstanceFactory.Current.MapDelegate<ITableStatusLockRepository>(() => new TableStatusLockRepository(), null, false); //锁定台位状态
            InstanceFactory.Current.MapDelegate<IProductUnitExchangeRepository>(() => new ProductUnitExchangeRepository(), null, false); //商品单位换算
            // This is the final repository mapping. New repository mappings belong in this method
            // so they are registered before MapServices runs and are not skipped when a service
            // registration throws.
            InstanceFactory.Current.MapDelegate<IUserPrinterBackupRepository>(() => new UserPrinterBackupRepository(), null, false); //云打印机备份
        }

        /// <summary>
        /// Runs only after MapRepositorys has finished without throwing. As with the repositories,
        /// each service is built by a parameterless `new` inside its lambda and passes false as the
        /// flag. Unlike the repositories, four mappings carry a name string, and one interface is
        /// forwarded to another through MapKeyToKey rather than given its own factory.
        /// </summary>
        private void MapServices()
        {
            // The first service mapping. If anything above it in MapServices throws, none of the
            // services after that point are registered, so order matters only for what survives a
            // failure.
            InstanceFactory.Current.MapDelegate<IAreaDomainServices>(() => new AreaDomainServices(), null, false);
            InstanceFactory.Current.MapDelegate<IDownloadServices>(() => new DownloadServices(), null, false);
            // Makes IPeltaLinImageDownloadService resolve through the IDownloadServices mapping
            // just above. Replacing or removing DownloadServices therefore also changes what image
            // downloads get.
            InstanceFactory.Current.MapKeyToKey<IPeltaLinImageDownloadService, IDownloadServices>(string.Empty, string.Empty);
            InstanceFactory.Current.MapDelegate<INewSyncServices>(() => new NewSyncServices(), null, false);
            InstanceFactory.Current.MapDelegate<ISyncServices>(() => new SyncServices(), null, false);
            InstanceFactory.Current.MapDelegate<ILogServices>(() => new LogServices(), null, false);
            InstanceFactory.Current.MapDelegate<IOwnerServices>(() => new OwnerServices(), null, false);
            InstanceFactory.Current.MapDelegate<IStoreApiServices>(() => new StoreApiServices(), null, false);
            InstanceFactory.Current.MapDelegate<ISyncUserService>(() => new SyncUserService(), null, false);
            InstanceFactory.Current.MapDelegate<ISystemServices>(() => new SystemServices(), null, false);
            InstanceFactory.Current.MapDelegate<ISystemSettingServices>(() => new SystemSettingServices(), null, false);
            InstanceFactory.Current.MapDelegate<IUserPrinterServices>(() => new UserPrinterServices(), null, false);
            InstanceFactory.Current.MapDelegate<IPrepaidCardServices>(() => new PrepaidCardServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductSpecificationServices>(() => new ProductSpecificationServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICustomerServices>(() => new CustomerServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductServices>(() => new ProductServices(), null, false);
            InstanceFactory.Current.MapDelegate<IStockFlowServices>(() => new StockFlowServices(), null, false);
            // IUpdateServices is implemented by UpgradeServices. The interface and class names
            // differ, so a search for UpdateServices will not find the implementation.
            InstanceFactory.Current.MapDelegate<IUpdateServices>(() => new UpgradeServices(), null, false);
            InstanceFactory.Current.MapDelegate<IValidateCustomerPassProductServices>(() => new ValidateCustomerPassProductServices(), null, false);
            InstanceFactory.Current.MapDelegate<IElectronicPriceTagServices>(() => new ElectronicPriceTagServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductDepositServices>(() => new ProductDepositServices(), null, false);
            InstanceFactory.Current.MapDelegate<IHangOrderService>(() => new HangOrderService(), null, false);
            InstanceFactory.Current.MapDelegate<IDistributionServices>(() => new DistributionServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductOrderStatusServices>(() => new ProductOrderStatusServices(), null, false);
            InstanceFactory.Current.MapDelegate<ILocalDeviceServices>(() => new LocalDeviceServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICouponServices>(() => new CouponServices(), null, false);
            // ShoppingCardServices here is the using alias declared at the top of the file. A
            // using alias is considered before types brought in by the using-namespace directives,
            // so this constructs the PaymentModule implementation.
            InstanceFactory.Current.MapDelegate<IShoppingCardServices>(() => new ShoppingCardServices(), null, false);
            InstanceFactory.Current.MapDelegate<IBrotherUserServices>(() => new BrotherUserServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICourseServices>(() => new CourseServices(), null, false);
            InstanceFactory.Current.MapDelegate<IUploadFileServices>(() => new UploadFileServices(), null, false);
            InstanceFactory.Current.MapDelegate<ITicketServices>(() => new TicketServices(), null, false);
            InstanceFactory.Current.MapDelegate<IBarcodeScaleDeviceServices>(() => new BarcodeScaleDeviceServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICashCouponServices>(() => new CashCouponServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICrossStorePrintServices>(() => new CrossStorePrintServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICashierServices>(() => new CashierServices(), null, false);
            InstanceFactory.Current.MapDelegate<IGuiderServices>(() => new GuiderServices(), null, false);
            // IWriteOffService, in singular form, is implemented by WriteOffServices, in plural
            // form. Use the names exactly as they stand when searching for either side of this
            // binding.
            InstanceFactory.Current.MapDelegate<IWriteOffService>(() => new WriteOffServices(), null, false);
            InstanceFactory.Current.MapDelegate<IReportServices>(() => new ReportServices(), null, false);
            InstanceFactory.Current.MapDelegate<IMemberFaceServices>(() => new MemberFaceServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductRequestServices>(() => new ProductRequestServices(), null, false);
            // ThirdPayServices resolves through the file's using alias to the PaymentModule
            // implementation, not to any same-named class in the imported namespaces.
            InstanceFactory.Current.MapDelegate<IThirdPayServices>(() => new ThirdPayServices(), null, false);
            InstanceFactory.Current.MapDelegate<IPriceScheduleServices>(() => new PriceScheduleServices(), null, false);
            InstanceFactory.Current.MapDelegate<IOrderOperateHistoryServices>(() => new OrderOperateHistoryServices(), null, false);
            InstanceFactory.Current.MapDelegate<IAppointmentServices>(() => new AppointmentServices(), null, false);
            // The partly qualified name resolves from the enclosing PeltaLin namespace to
            // PeltaLin.Domain.Services.Implementations. This fixes which
            // FreshIdentificationCodeService class is constructed even though that namespace is
            // also imported.
            InstanceFactory.Current.MapDelegate<IFreshIdentificationCodeService>(() => new Domain.Services.Implementations.FreshIdentificationCodeService(), null, false);
            InstanceFactory.Current.MapDelegate<IProductRequestTemplateServices>(() => new ProductRequestTemplateServices(), null, false);
            InstanceFactory.Current.MapDelegate<IPetHospitalServices>(() => new PetHospitalServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductPackService>(() => new ProductPackService(), null, false);
            InstanceFactory.Current.MapDelegate<IPositionServices>(() => new PositionServices(), null, false);
            // IAIProductServices has two mappings, told apart only by their name strings. This
            // one, "VirtualNetworkMode", builds AIProductServices, and the next, "DirectMode",
            // builds AIProductWithAcceleratorCard. Neither is registered with a null name, so code
            // that wants one of these implementations through these mappings has to pass one of
            // these exact strings.
            InstanceFactory.Current.MapDelegate<IAIProductServices>(() => new AIProductServices(), "VirtualNetworkMode", false);
            // This mapping must keep a name different from "VirtualNetworkMode" on the line above.
            // Otherwise the two IAIProductServices registrations would no longer be told apart by
            // name, and one implementation could no longer be selected over the other.
            InstanceFactory.Current.MapDelegate<IAIProductServices>(() => new AIProductWithAcceleratorCard(), "DirectMode", false);
            InstanceFactory.Current.MapDelegate<IHostExtensionServices>(() => new HostExtensionServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICRM_MiniAppServices>(() => new CRM_MiniAppServices(), null, false);
            InstanceFactory.Current.MapDelegate<IAlliancePromotionCouponServices>(() => new AlliancePromotionCouponServices(), null, false);//2024.09.05,增加联盟优惠券业务
            // PaymentServices is the third using alias from the top of the file, so
            // IPaymentServices is served by the PaymentModule implementation. Renaming or removing
            // that alias would change which class this line refers to.
            InstanceFactory.Current.MapDelegate<IPaymentServices>(() => new PaymentServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductOrderServices>(() => new ProductOrderServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICommonCouponServices>(() => new CommonCouponServices(), null, false);
            InstanceFactory.Current.MapDelegate<ICouponSelfVerificationService>(() => new CouponSelfVerificationService(), null, false);
            InstanceFactory.Current.MapDelegate<IServiceFeeServices>(() => new ServiceFeeServices(), null, false);
            InstanceFactory.Current.MapDelegate<IInventoryService>(() => new InventoryService(), null, false);
            InstanceFactory.Current.MapDelegate<IThirdCouponServices>(() => new ThirdCouponServices(), null, false);
            InstanceFactory.Current.MapDelegate<ISelfServiceOrderServices>(() => new SelfServiceOrderServices(), null, false);
            InstanceFactory.Current.MapDelegate<IBelongerInfoServices>(() => new BelongerInfoServices(), null, false);
            InstanceFactory.Current.MapDelegate<IProductStockOccupationService>(() => new ProductStockOccupationService(), null, false);
            InstanceFactory.Current.MapDelegate<IGuestService>(() => new GuestService(), null, false);
            InstanceFactory.Current.MapDelegate<IProductRapiCashierServices>(() => new ProductRapiCashierServices(), null, false);
            InstanceFactory.Current.MapDelegate<IServiceReminderService>(() => new ServiceReminderService(), null, false);
            InstanceFactory.Current.MapDelegate<IRFIDProductBindingServices>(() => new RFIDProductBindingServices(), null, false);
            InstanceFactory.Current.MapDelegate<IUSBPrintServices>(() => new USBPrintServices(), null, false);
            InstanceFactory.Current.MapDelegate<IDepositServices>(() => new DepositServices(), null, false);
            InstanceFactory.Current.MapDelegate<ISupplierPaymentService>(() => new SupplierPaymentService(), null, false);
            InstanceFactory.Current.MapDelegate<IAutoSellOffServices>(() => new AutoSellOffServices(), null, false);
            InstanceFactory.Current.MapDelegate<IClientPrintLogServices>(() => new ClientPrintLogServices(), null, false);
            InstanceFactory.Current.MapDelegate<IExternalCustomerPointsService>(() => new ExternalCustomerPointsService(), null, false);
            InstanceFactory.Current.MapDelegate<IChargeOrderServices>(() => new ChargeOrderServices(), null, false);
            // IBrandService follows the same named pattern as IAIProductServices.
            // "LocalBrandService" builds BrandService and "OnlineBrandService" builds
            // OnlineBrandService, with no null-named mapping here. Callers choose between local
            // and online behaviour by the name they resolve with.
            InstanceFactory.Current.MapDelegate<IBrandService>(() => new BrandService(), "LocalBrandService", false);
            // The name string matches the class name, OnlineBrandService, while the local
            // variant's name, "LocalBrandService", does not match its class, BrandService. Copy
            // the strings exactly rather than deriving them from class names.
            InstanceFactory.Current.MapDelegate<IBrandService>(() => new OnlineBrandService(), "OnlineBrandService", false);
            InstanceFactory.Current.MapDelegate<IPendingOrderServices>(() => new PendingOrderServices(), null, false);
            // This is the final registration in Maps. Once it runs without throwing, every mapping
            // in this class has been made.
            InstanceFactory.Current.MapDelegate<IUserConfigServices>(() => new UserConfigServices(), null, false);
        }
    }
}
