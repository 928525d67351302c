using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using PeltaLin.Comm.Sqlite;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Events.User;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices;

namespace PosTouch
{
    /// <summary>
    /// PosTouch's start: opens the till database and maps the domain, loads the modules listed in
    /// Modules/PosTouch_Modules.config, asks for the account sign-in (then starts the sync) and the cashier's log-in and opens the selling page
    /// (its main screen with the till's cart). Each step
    /// raises the ApplicationEvent state the modules' ModuleMain handlers wait for.
    /// </summary>
    internal static class Program
    {
        internal const string ModulesConfigName = "PosTouch_Modules.config";

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            log4net.Config.XmlConfigurator.Configure();

            InitializeDomain(null);
            Console.WriteLine("PosTouch: database opened and domain initialised");
            // the waiting boxes WaitingWorkerThread shows (the cart's unpacking of a case product ...)
            WaitingWorkerThreadEx.Init();
            // Modules subscribe UI-thread handlers while they load: they are posted to this thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Console.WriteLine("PosTouch: module list " + (LoadModules() ? "read" : "not found"));
            // the payment page's discount recommendation, a window of the till's
            ViewModels.Payments.PaymentModuleActions.Subscribe();
            ApplicationEvent.RaiseEvent(ApplicationState.ApplicationInitialized);

            // The account's sign-in page (the user module) is a WPF window.
            CreateWpfApplication();
            if (!SignInAccount())
            {
                Console.WriteLine("PosTouch: no account signed in, exiting");
                return;
            }
            // the store's pushed changes (RegisterSyncFilters' processor takes them in): the sync connection, on a pool task as the host and scale tool start it
            System.Threading.Tasks.Task.Factory.StartNew(() => PeltaLin.Domain.Services.SyncClient.Current.StartSync());
            // the restaurant floor's link to the store's host (its table actions go through it), on a pool task as the host starts its client
            System.Threading.Tasks.Task.Factory.StartNew(() => ConnectHost(SetFloorExtensionClient));

            if (!LoginCashier())
            {
                Console.WriteLine("PosTouch: no cashier logged in, exiting");
                return;
            }

            // the industrial PC's basket reader: its change refreshes the selling screen's RFID basket
            Config.RegiterIndustryProxy.Map();
            // the selling screen's requests the till answers with its own screens (held orders, tables, product editor, change of table)
            SellingRequests.Subscribe();
            var mainForm = OpenSellingScreen();
            mainForm.Shown += (sender, e) => ApplicationEvent.RaiseEvent(ApplicationState.MainWindowLoaded);
            Application.Run(mainForm);
        }

        /// <summary>
        /// Opens the selling page (ShoppingcartPage): its form is the main screen, whose cart and cart
        /// context follow the till's industry (PosClientContext).
        /// </summary>
        internal static frmMain OpenSellingScreen()
        {
            return (frmMain)Views.ViewLocatorFactory.GetViewLocator().GoWithForm(new Views.Pages.ShoppingcartPage());
        }

        /// <summary>
        /// Maps the logger and the till's ClientContext, opens (and creates when missing) the till's databases, PosDB/posDB.db beside the
        /// program unless dbFile is given (then the till's databases lie in the folder holding dbFile's PosDB
        /// folder), and maps the repositories and services the domain resolves.
        /// </summary>
        internal static void InitializeDomain(string dbFile)
        {
            InstanceFactory.Current.MapDelegateIfNotExit<ILogger>(() => new Log4NetWrapper());
            // the till's edition and version (PosClientContext reads them), as the host and scale tool map theirs
            InstanceFactory.Current.MapDelegate<ClientContext>(() => new ClientContext(), null, true);
            if (dbFile != null)
            {
                DBConnectionFactory.UseBaseDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(dbFile)));
                // the pool hands a free connection to any caller of its database, so those opened on the earlier folder go
                DBConnectionFactory.CloseConnections(Databases.PosDb);
            }
            // a fresh install: the till database and the sync database from their empty templates
            DatabaseContext.IfNotExitCreateDB(Databases.PosDb);
            DatabaseContext.IfNotExitCreateDB(Databases.SyncDb);
            if (dbFile == null)
            {
                SqliteHelper.Initialize();
            }
            else
            {
                SqliteHelper.Initialize(dbFile);
            }
            ObjectInitializer.Initialize();
            // the host extension's services (the host client's tables and held orders) keep this till's data in its posDB
            PeltaLin.HostExtension.Common.ConnectionStringManager.Instance = new ClientConnectionStringManager();
            MapSellingObjects();
            MapStockObjects();
            MapTableObjects();
            MapDomainServices();
            MapScreenRepositories();
            RegisterSyncFilters();
            InitializeBarcodeRules();
            // Each cart's PeltaLin coupon scan (ShoppingcartInstance.CouponProductInputKey): built here, it books fast-consumed coupons through the exe's payment context.
            InstanceFactory.Current.MapDelegateIfNotExit<Func<PosTouch._Model.ShoppingcartInstance, IFastCouponScan>>(
                () => cart => new PosTouch._Model.CouponProductInput { ShoppingcartInstance = cart }, PosTouch._Model.ShoppingcartInstance.CouponProductInputKey);
            // The till's cart: industries without their own cart instance (key "") use the base one.
            InstanceFactory.Current.MapDelegateIfNotExit<PosTouch._Model.ShoppingcartInstance>(() => new PosTouch._Model.ShoppingcartInstance());
            // the ticket module's reprints (the till's print path) and changes of paid tickets (the till's cart paid on the payment module's page)
            AppPrinter.SubscribeTicketReprint();
            ViewModels.Payments.ChangeOrderRequest.Subscribe();
        }

        /// <summary>
        /// The repositories the selling screen and its checkout resolve beyond the domain's mapping
        /// (ObjectInitializer): extra barcodes and combos for the scan, tickets, their lines and payments for
        /// the checkout. An earlier mapping is kept.
        /// </summary>
        private static void MapSellingObjects()
        {
            var factory = InstanceFactory.Current;
            factory.MapDelegateIfNotExit<IProductExtBarcodesRepository>(() => new ProductExtBarcodesRepository());
            factory.MapDelegateIfNotExit<IPromotionComboRepository>(() => new PromotionComboRepository());
            factory.MapDelegateIfNotExit<ICategoryRepository>(() => new CategoryRepository());
            factory.MapDelegateIfNotExit<ITicketRepository>(() => new TicketRepository());
            factory.MapDelegateIfNotExit<ITicketItemRepository>(() => new TicketItemRepository());
            factory.MapDelegateIfNotExit<ITicketPaymentRepository>(() => new TicketPaymentRepository());
            factory.MapDelegateIfNotExit<ITicketExtRepository>(() => new TicketExtRepository());
            factory.MapDelegateIfNotExit<IStockRepository>(() => new StockRepository());
            factory.MapDelegateIfNotExit<IHangOrderRepository>(() => new HangOrderRepository());
            factory.MapDelegateIfNotExit<IKitchenOrderRepository>(() => new KitchenOrderRepository());
            factory.MapDelegateIfNotExit<IProductOrderRepository>(() => new ProductOrderRepository());
            factory.MapDelegateIfNotExit<IOrderOperateHistoryRepository>(() => new OrderOperateHistoryRepository());
            factory.MapDelegateIfNotExit<IAIOperationLogRepository>(() => new AIOperationLogRepository());
            factory.MapDelegateIfNotExit<IAppLogRepository>(() => new AppLogRepository());
            factory.MapDelegateIfNotExit<IHotKeyRepository>(() => new HotKeyRepository());
            factory.MapDelegateIfNotExit<IProductPackageRepository>(() => new ProductPackageRepository());
            factory.MapDelegateIfNotExit<IRechargeRepository>(() => new RechargeRepository());
            // the clothing tag prices a receipt's lines read when it is queued (TicketItemTemp.FormatTagPrice), as the host maps them
            factory.MapDelegateIfNotExit<IProductAttributeForClothingRepository>(() => new ProductAttributeForClothingRepository());
            // the line-up numbers a checkout gives its ticket (PaymentCaculateContext.CheckBrandNumber), under the names the host and the web-order module map them by
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IBrandService>(() => new BrandService(), "LocalBrandService");
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IBrandService>(() => new OnlineBrandService(), "OnlineBrandService");
            // the member screens' tags and pets (the customer module's tag selector and pet entry)
            factory.MapDelegateIfNotExit<ICustomerTagRepository>(() => new CustomerTagRepository());
            factory.MapDelegateIfNotExit<IPetRepository>(() => new PetRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IPetFosterageService>(() => new PetFosterageService());
            // what the modules' stock, scale, held-order and coupon screens resolve (the host maps the same)
            factory.MapDelegateIfNotExit<ISupplierRepository>(() => new SupplierRepository());
            factory.MapDelegateIfNotExit<IBarcodeScaleDeviceRepository>(() => new BarcodeScaleDeviceRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IStockFlowServices>(() => new StockFlowServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IHangOrderService>(() => new PeltaLin.Domain.Services.HangOrderService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IThirdCouponServices>(() => new ThirdCouponServices());
            // the checkout's payments: frmCashier's record of an online payment, the coupon, points and prepaid-card payments,
            // the device and scan-code pay results, the payment page's supplier payments, members' guests and category discounts
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IOrderOperateHistoryServices>(() => new OrderOperateHistoryServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.ICommonCouponServices>(() => new CommonCouponServices());
            factory.MapDelegateIfNotExit<IUnionPayResultRepository>(() => new UnionPayResultRepository());
            factory.MapDelegateIfNotExit<ICustomerPointRuleRepository>(() => new CustomerPointRuleRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IExternalCustomerPointsService>(() => new ExternalCustomerPointsService());
            factory.MapDelegateIfNotExit<IPrepaidCardRepository>(() => new PrepaidCardRepository());
            factory.MapDelegateIfNotExit<IActivatePrepaidCardRepository>(() => new ActivatePrepaidCardRepository());
            factory.MapDelegateIfNotExit<IActivatePrepaidCardListRepository>(() => new ActivatePrepaidCardListRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.ISupplierPaymentService>(() => new SupplierPaymentService());
            factory.MapDelegateIfNotExit<IGuestRepository>(() => new GuestRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IGuestService>(() => new GuestService());
            factory.MapDelegateIfNotExit<IProductCategoryDisRepository>(() => new ProductCategoryDisRepository());
            factory.MapDelegateIfNotExit<IPrivilegeCardRuleRepository>(() => new PrivilegeCardRuleRepository());
            factory.MapDelegateIfNotExit<IPassProductItemRepository>(() => new PassProductItemRepository());
            factory.MapDelegateIfNotExit<ICustomerPassProductSaleRepository>(() => new CustomerPassProductSaleRepository());
            // the give and refund reasons, service fees, unique-code scans and what the receipts print (WeChat card, localization, templates, USB printers)
            factory.MapDelegateIfNotExit<IUserOperationReasonRepository>(() => new UserOperationReasonRepository());
            factory.MapDelegateIfNotExit<IServiceFeeRepository>(() => new ServiceFeeRepository());
            factory.MapDelegateIfNotExit<IProductTraceabilityCodeRepository>(() => new ProductTraceabilityCodeRepository());
            factory.MapDelegateIfNotExit<IWxCardConfigRepository>(() => new WxCardConfigRepository());
            factory.MapDelegateIfNotExit<IUserLocalizationRepository>(() => new UserLocalizationRepository());
            factory.MapDelegateIfNotExit<IUserPrintTemplateRepository>(() => new UserPrintTemplateRepository());
            factory.MapDelegateIfNotExit<IUsbPrintDevicesConfigRepository>(() => new UsbPrintDevicesConfigRepository());
        }

        /// <summary>
        /// The domain services the screens and modules resolve that the domain's mapping leaves out (the host
        /// maps the same ones): system, area, web-order, guider, member face, charge-order, VIP,
        /// production, offline-data, WeChat, NFC member pay, RFID binding, stock occupation, voice and user/notice sync
        /// services, the notice display and the cashier password form's PIN pad. An earlier mapping is kept.
        /// </summary>
        private static void MapDomainServices()
        {
            var factory = InstanceFactory.Current;
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.ISystemServices>(() => new SystemServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IAreaDomainServices>(() => new PeltaLin.Domain.Services.AreaDomainServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IProductOrderServices>(() => new ProductOrderServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IGuiderServices>(() => new GuiderServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IMemberFaceServices>(() => new MemberFaceServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IChargeOrderServices>(() => new ChargeOrderServices());
            // the deposits the payment page's 订金 payment pays with (the deposit module maps the same at ApplicationInitialized)
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IDepositServices>(() => new DepositServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IVipUserServices>(() => new VipUserServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IProduceServices>(() => new ProduceServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IOfflineDataService>(() => new OfflineDataService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IWechatService>(() => new PeltaLin.Domain.Services.WechatService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IAlipayCustomerPaymentService>(() => new AlipayTouchPaymentService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IRFIDProductBindingServices>(() => new RFIDProductBindingServices());
            // the product module's UHF tag binding tells the door access control of rebound tags through it
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IRFIDUsedlogService>(() => new RFIDUsedlogService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IProductStockOccupationService>(() => new ProductStockOccupationService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IVoiceServices>(() => new VoiceServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.ISyncUserService>(() => new SyncUserService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.INewSyncServices>(() => new NewSyncServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IBrotherUserServices>(() => new BrotherUserServices());
            // the till's registration with the store's host (ConnectHost), as the host maps it
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IHostExtensionServices>(() => new HostExtensionServices());
            // the notice display the synced web-order, booking and stock-flow notices go to (AppMessageBox.ShowNotice)
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.INoticeMessageController>(() => new NoticeMessageController());
            // the cashier password form's PIN pad, under the key its plug-in names (frmCashierPwdOrSms)
            factory.MapDelegateIfNotExit<PeltaLin.POSExternalDeviceServiceFramework.PasswordKeyboardDevices.IPasswordKeyboardDevice>(
                () => new PeltaLin.POSExternalDeviceServiceFramework.PasswordKeyboardDevices.Devices.K8PasswordKeyboardDevice(), "K8");
            // the area-domain rows (which server answers which path), the host-print setting, service reminders and belonger info,
            // the CRM mini-app, pet hospital; the sync's alerts and pushed popups (the till's SyncDialogHander)
            factory.MapDelegateIfNotExit<IAreaDomainRepository>(() => new AreaDomainRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.ISystemSettingServices>(() => new SystemSettingServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IServiceReminderService>(() => new ServiceReminderService());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IBelongerInfoServices>(() => new BelongerInfoServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.ICRM_MiniAppServices>(() => new CRM_MiniAppServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IPetHospitalServices>(() => new PetHospitalServices());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.ISyncDialogHander>(() => new Config.SyncFilters.SyncDialogHander());
        }

        /// <summary>
        /// The repositories the screens, modules and domain services of the till resolve that nothing else in
        /// its start maps (the host maps the same for its side): order-note phrases, NFC member and invoice
        /// settings, the cart bar's items, RFID bindings and their log, period menus, notices and their flags,
        /// web packs, web orders and their steps and delivery downgrades, gift-package sales, abnormal coupon
        /// consumes, barcode formats, API settings, label templates and partners. An earlier mapping is kept.
        /// </summary>
        private static void MapScreenRepositories()
        {
            var factory = InstanceFactory.Current;
            factory.MapDelegateIfNotExit<IOrderNoteQuickPhrasesRepository>(() => new OrderNoteQuickPhrasesRepository());
            factory.MapDelegateIfNotExit<IAlipayBPaasNfcMemberSettingRepository>(() => new AlipayBPaasNfcMemberSettingRepository());
            factory.MapDelegateIfNotExit<IShoppingcartBarItemConfigRepositoy>(() => new ShoppingcartBarItemConfigRepositoy());
            // the product tag groups the system module's settings offer for loading the sales categories
            factory.MapDelegateIfNotExit<IProductTagGroupRepository>(() => new ProductTagGroupRepository());
            factory.MapDelegateIfNotExit<IInvoiceUserSettingRepository>(() => new InvoiceUserSettingRepository());
            factory.MapDelegateIfNotExit<IUhfRFIDBindingRepository>(() => new UhfRFIDBindingRepository());
            factory.MapDelegateIfNotExit<IPeriodTimeMenuRepository>(() => new PeriodTimeMenuRepository());
            factory.MapDelegateIfNotExit<INotifyRecordsRepository>(() => new NotifyRecordsRepository());
            factory.MapDelegateIfNotExit<IWebPackMenuRepository>(() => new WebPackMenuRepository());
            factory.MapDelegateIfNotExit<ISocketOrderRepository>(() => new SocketOrderRepository());
            factory.MapDelegateIfNotExit<IRFIDUsedlogRepository>(() => new RFIDUsedlogRepository());
            factory.MapDelegateIfNotExit<IProductOrderStepResultRepository>(() => new PeltaLin.Domain.Repositories.Implementations.Orders.ProductOrderStepResultRepository());
            factory.MapDelegateIfNotExit<IOrderDeliveryDowngradeHistoryRepository>(() => new OrderDeliveryDowngradeHistoryRepository());
            factory.MapDelegateIfNotExit<INotifyFlagRepository>(() => new NotifyFlagRepository());
            factory.MapDelegateIfNotExit<IMessageNoticeSettingRepository>(() => new MessageNoticeSettingRepository());
            factory.MapDelegateIfNotExit<IGiftPackageSaleRepository>(() => new GiftPackageSaleRepository());
            factory.MapDelegateIfNotExit<ICouponConsumeRecoveryRepository>(() => new PeltaLin.Domain.Repositories.Implementations.Coupon.CouponConsumeRecoveryRepository());
            factory.MapDelegateIfNotExit<IBarcodeDataFormatRepository>(() => new BarcodeDataFormatRepository());
            factory.MapDelegateIfNotExit<IApiConfigRepository>(() => new ApiConfigRepository());
            // the label prints' templates (GDIPrintDataReader, as the host maps them) and the partners their supplier fields fall back to
            factory.MapDelegateIfNotExit<ILabelPrintingTemplateRepository>(() => new LabelPrintingTemplateRepository());
            factory.MapDelegateIfNotExit<IPartnerRepository>(() => new PartnerRepository());
            // the clothing attributes of the label prints, the AI study's images and products, RFID bindings, combo categories,
            // the version options of the service info, the service expiration log
            factory.MapDelegateIfNotExit<IProductAttributeForClothingRepository>(() => new ProductAttributeForClothingRepository());
            factory.MapDelegateIfNotExit<IAIProductImageRepository>(() => new AIProductImageRepository());
            factory.MapDelegateIfNotExit<IAIProductRepository>(() => new AIProductRepository());
            factory.MapDelegateIfNotExit<IRFIDProductBindingRepository>(() => new RFIDProductBindingRepository());
            factory.MapDelegateIfNotExit<IPromotionComboCategoryRepository>(() => new PromotionComboCategoryRepository());
            factory.MapDelegateIfNotExit<IVersionOptionRepository>(() => new VersionOptionRepository());
            factory.MapDelegateIfNotExit<IServiceExpirationLogRepository>(() => new ServiceExpirationLogRepository());
        }

        /// <summary>
        /// Registers the domain's sync notice handler and change-set processor, then the till's own sync filters and
        /// notice subscribers (Config/SyncFilters) with the domain's sync configuration, as the modules register theirs at their start: product, category area, batch, AI mapping,
        /// user setting, stock-flow, web-order, pay-code, self-service and device data taken in during a sync, and
        /// the pushed notices of web orders, kitchens, stock flows and pop-up messages. The appointment and beverage
        /// deposit ones are registered by their modules; the stock-flow notice handler takes type numbers no part names.
        /// </summary>
        private static void RegisterSyncFilters()
        {
            // the pushed change sets (notice 140) reach the filters below through the domain's processor, as the host and scale tool register it
            NotifyConfiguration.AddSubscriber(new SyncHandler());
            var syncConfiguration = InstanceFactory.Current.GetInstance<SyncConfiguration>();
            syncConfiguration.AddProcessor(new Sync140ContentProcessor());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncProductFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.CateSyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncProductBatchFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncAIProductMappingFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncUserConfigFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncRestaurantAreaFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.DeviceConnectionSyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.ExtensionControllerBySyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.StockFlowControllerSyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.StockFlowOutNotifySyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.StockFlowOutReturnNotifySyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.LogisticsOrderDistributionInfoSyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.OrderDeliveryDowngradeSyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.ThirdPartWebOrderSyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncCancelProductOrderFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncQueuePreOrderBindTableFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.PeltalinH5PaySyncFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncSelfServiceOrderCheckFilter());
            syncConfiguration.AddSyncFilter(new PosTouch.Config.SyncFilters.SyncHangOrderServeDishFilter());
            syncConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.ResetAreaDomainNotificationSubscriber());
            syncConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.SyncFullEntitiesNotificationSubscriber());
            syncConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.CrossStoreKitchenDisplayNoticeNotificationSubscriber());
            NotifyConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.PopupMessageHandler());
            NotifyConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.ProductOrderHandler());
            NotifyConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.ProductOrderCancelHandler());
            NotifyConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.SyncNotifyKdsDeviceInfoHandler());
            NotifyConfiguration.AddSubscriber(new PosTouch.Config.SyncFilters.SyncNotifyKitchenHandler());
        }

        /// <summary>
        /// The repositories the restaurant table screens read beyond the domain's mapping: the table statuses,
        /// the pending orders on the tables with their coupons, service bells, locks and bookings, the client
        /// printers of their bills, business periods and the discount recommendation rule; and the till's
        /// host actions (BaseClientAction, StoreDeviceSyncService). An earlier mapping is kept.
        /// </summary>
        private static void MapTableObjects()
        {
            var factory = InstanceFactory.Current;
            factory.MapDelegateIfNotExit<ITableStatusRepository>(() => new TableStatusRepository());
            factory.MapDelegateIfNotExit<IPendingOrderRepository>(() => new PendingOrderRepository());
            factory.MapDelegateIfNotExit<IThirdCouponInfoRepository>(() => new ThirdCouponInfoRepository());
            factory.MapDelegateIfNotExit<IServiceBellRepository>(() => new ServiceBellRepository());
            factory.MapDelegateIfNotExit<ITableStatusLockRepository>(() => new TableStatusLockRepository());
            factory.MapDelegateIfNotExit<IAppointmentTableStatusRepository>(() => new AppointmentTableStatusRepository());
            // the client printers the table bill and pre-order prints check for a template of their own
            factory.MapDelegateIfNotExit<IClientPrinterRepository>(() => new ClientPrinterRepository());
            // the host's print action of the table prints, and the stock occupations sent to the host
            factory.MapDelegateIfNotExit<PeltaLin.HostExtension.Services.IBaseClientAction>(() => new BaseClientAction());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IStoreDeviceSyncService>(() => new ViewModels.ChineseFoodPage.ClientAction.StoreDeviceSyncService());
            // the business periods the floor shows bookings by, and the discount recommendation rule of a table's checkout
            factory.MapDelegateIfNotExit<IUserBusinessTimeRepository>(() => new UserBusinessTimeRepository());
            factory.MapDelegateIfNotExit<IIntelligentPromotionRecommendRuleRepository>(() => new IntelligentPromotionRecommendRuleRepository());
            // the tables in use, the retail temporary and online held orders, self-service online pays, bookings' payments,
            // the stock allocation of held orders and the semi-finished product notices
            factory.MapDelegateIfNotExit<IUsingTableRepository>(() => new UsingTableRepository());
            factory.MapDelegateIfNotExit<IPendingOrderTemporaryRepository>(() => new PendingOrderTemporaryRepository());
            factory.MapDelegateIfNotExit<IHangOrderOnlineRepository>(() => new HangOrderOnlineRepository());
            factory.MapDelegateIfNotExit<ISelfServiceOrderPayOnlineRepository>(() => new SelfServiceOrderPayOnlineRepository());
            factory.MapDelegateIfNotExit<IAppointmentPaymentRepository>(() => new AppointmentPaymentRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IInventoryService>(() => new InventoryService());
            factory.MapDelegateIfNotExit<ISemiFinishedProductRepository>(() => new SemiFinishedProductRepository());
        }

        /// <summary>
        /// What the stock screens resolve beyond the domain's mapping: the discard records (server
        /// queries) and the chain-store receive sheets the stocktaking check reads. An earlier mapping
        /// is kept.
        /// </summary>
        private static void MapStockObjects()
        {
            var factory = InstanceFactory.Current;
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IDiscardInventoryServices>(() => new DiscardInventoryServices());
            // the remark options the stocktaking module offers when a count is submitted
            factory.MapDelegateIfNotExit<IStockflowRemarksOptionRepository>(() => new PeltaLin.Domain.Repositories.Implementations.Stock.StockflowRemarksOptionRepository());
            factory.MapDelegateIfNotExit<IChainStoreReceiveSheetRepository>(() => new ChainStoreReceiveSheetRepository());
            // stock occupations, the stocktaking's draft cache, the stock search's images, colours, sizes and specifications,
            // sell-offs and their pending order lines, price schedules
            factory.MapDelegateIfNotExit<IProductStockOccupationRepository>(() => new ProductStockOccupationRepository());
            factory.MapDelegateIfNotExit<IBusinessCacheRepository>(() => new BusinessCacheRepository());
            factory.MapDelegateIfNotExit<IProductImageRepository>(() => new ProductImageRepository());
            factory.MapDelegateIfNotExit<IProductColorSizeRepository>(() => new ProductColorSizeRepository());
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IProductSpecificationServices>(() => new ProductSpecificationServices());
            factory.MapDelegateIfNotExit<IAutoSellOffRepository>(() => new AutoSellOffRepository());
            factory.MapDelegateIfNotExit<IPendingOrderItemRepository>(() => new PendingOrderItemRepository());
            factory.MapDelegateIfNotExit<IPriceScheduleServices>(() => new PriceScheduleServices());
            factory.MapDelegateIfNotExit<IProductPriceScheduleRepository>(() => new ProductPriceScheduleRepository());
            // the scale transfer (ExtDeviceModule): the barcode scales' service and the drivers of the device framework by maker,
            // under the key BarcodeScaleDeviceServices.GetKey gives; the SDK makers' and Mettler-Toledo's are built in the scale tool only
            factory.MapDelegateIfNotExit<PeltaLin.Domain.Services.IBarcodeScaleDeviceServices>(() => new BarcodeScaleDeviceServices());
            var scaleKeys = new BarcodeScaleDeviceServices();
            factory.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => new DahuaBarcodeScaleDevice(), scaleKeys.GetKey(BarcodeScaleDeviceManufacturers.DaHua));
            factory.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => new RongTaBarcodeScaleDevice(), scaleKeys.GetKey(BarcodeScaleDeviceManufacturers.RongTa));
            factory.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => new TaiHangBarcodeScaleDevice(), scaleKeys.GetKey(BarcodeScaleDeviceManufacturers.TaiHang));
            factory.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => new SiGangBarcodeScaleDevice(), scaleKeys.GetKey(BarcodeScaleDeviceManufacturers.SiGang));
        }

        /// <summary>
        /// The rules scans are read by (ProductBarcodeBuilder): the weighing and unique-code rules set in the
        /// store's settings first, then the plain product barcode, the device serial number and the
        /// combo barcode, each matching the input whole.
        /// </summary>
        internal static void InitializeBarcodeRules()
        {
            var rules = new[]
            {
                ProductBarcodeBuilder.LoadSystemSettingWeightBarcodeRule(),
                ProductBarcodeBuilder.LoadSystemSettingUniqueBarcodeRule(),
                ProductBarcodeBuilder.LoadProductBarcodeRule(),
                ProductBarcodeBuilder.LoadProductSNBarcodeRule(),
                ProductBarcodeBuilder.LoadPromotionComboGroup(),
            };
            ProductBarcodeBuilder.InitBarcodeRule(rules.Where(o => o != null).ToArray());
        }

        /// <summary>
        /// Loads the modules listed in Modules/PosTouch_Modules.config; false when the list is missing or
        /// unreadable.
        /// </summary>
        internal static bool LoadModules()
        {
            return ModuleManager.Current.LoadModulesByConfig(ModulesConfigName);
        }

        /// <summary>
        /// Asks for the store account's sign-in (the user module signs the saved account in by itself,
        /// else shows its sign-in page) and reports whether an account is now signed in; the cashier
        /// log-in reads that account.
        /// </summary>
        internal static bool SignInAccount()
        {
            new RequestUserLoginEvent().RaiseEvent(new RequestUserLoginEventArgs() { HasUserLogin = true });
            return SecurityContext.Account != null;
        }

        /// <summary>
        /// Connects the till to its host as the host's start connects its client (HostService.InitExtension): the store's
        /// RegisterExtension names the host (its key, IP list and port), the client is built from that answer, the
        /// signed-in account and the token as the host reads it (the saved AccessToken, else a refreshed one), handed to
        /// setClient and started. A refused registration is logged and builds no client (null).
        /// </summary>
        internal static PeltaLin.HostExtension.Objects.ExtensionClient ConnectHost(Action<PeltaLin.HostExtension.Objects.ExtensionClient> setClient)
        {
            ExtensionRegisterResponseModel host;
            string msg;
            if (!ObjectsContainer.GetObject<PeltaLin.Domain.Services.IHostExtensionServices>().RegisterExtension(out host, out msg) || host == null)
            {
                LoggerFactory.GetLogger().Info("【主分机】注册分机失败：" + msg);
                return null;
            }
            string token = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.AccessToken);
            if (string.IsNullOrEmpty(token))
            {
                ObjectsContainer.GetObject<PeltaLin.Domain.Services.IStoreApiServices>().RefreshAccessToken(SecurityContext.Account.Account, token, out token);
            }
            var client = new PeltaLin.HostExtension.Objects.ExtensionClient(SecurityContext.Account.UserIdInt, SecurityContext.Account.Account,
                PosClientContext.ApplicationIntVersion, PosClientContext.DeviceId, token, host.keydata, host.GetHostIpList(), host.hostPort,
                (status, data) => LoggerFactory.GetLogger().Info("【主分机】主机连接状态：" + status));
            setClient(client);
            client.Start();
            return client;
        }

        /// <summary>
        /// The floor's host link (BaseClientAction reads it); apart from ConnectHost, as the floor is a WPF view model.
        /// </summary>
        private static void SetFloorExtensionClient(PeltaLin.HostExtension.Objects.ExtensionClient client)
        {
            ViewModels.ChineseFoodPage.ChineseFoodSpaceManageViewModel.ExtensionClient = client;
        }

        /// <summary>
        /// The WPF application of the till's windows: UIKit's PeltalinApplication, as the KDS and the host are,
        /// which maps the message boxes and notices (IMessageController) the screens and modules ask for.
        /// </summary>
        private static void CreateWpfApplication()
        {
            if (System.Windows.Application.Current == null)
            {
                new PeltaLin.UIKit.PeltalinApplication { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
            }
        }

        /// <summary>
        /// Asks for the cashier's log-in (the cashier manager module shows its log-in page, a WPF window,
        /// without waiting), waits until the log-in windows close and reports whether a cashier is now
        /// signed in.
        /// </summary>
        private static bool LoginCashier()
        {
            CreateWpfApplication();
            ApplicationEvent.RaiseEvent(ApplicationState.CashierLogin);
            new RequestCashierLoginEvent().RaiseEvent(new RequestCashierLoginEventArgs());
            Application.DoEvents();
            foreach (System.Windows.Window window in System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().ToList())
            {
                var frame = new DispatcherFrame();
                window.Closed += (sender, e) => frame.Continue = false;
                if (window.IsVisible)
                {
                    Dispatcher.PushFrame(frame);
                }
            }
            if (string.IsNullOrEmpty(SecurityContext.Cashier.JobNumber))
            {
                return false;
            }
            ApplicationEvent.RaiseEvent(ApplicationState.AfterCashierLogin);
            return true;
        }
    }
}
