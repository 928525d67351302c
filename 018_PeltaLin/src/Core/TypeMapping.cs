/*
 * Defines an exception type for data errors and a one-time setup routine that pairs each
 * repository and service interface with a concrete class. ObjectInitializer.Initialize is a flat
 * sequence of ObjectsContainer.Map calls, plus one InstanceFactory registration for the sync
 * configuration, and keeps no state of its own. The mappings exist only once it has run.
 * DataErrorException.Throw formats the message when arguments are given and then throws, so
 * callers can raise the error in one statement.
 */
namespace PeltaLin.Core
{
    using System;
    using PeltaLin.Infrastructure;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;

    /// <summary>
    /// Carries only a message and adds no fields, so the text passed in is everything a catcher
    /// receives.
    /// </summary>
    public class DataErrorException : Exception
    {
        public DataErrorException(string message)
            : base(message) { }

        /// <summary>
        /// Never returns normally; it always ends by throwing a DataErrorException. Formatting
        /// happens only when at least one argument is supplied, so a message with literal braces
        /// and no arguments is used verbatim. Example: Throw("Missing {0} in {1}", "price", "item
        /// 7") throws with the message "Missing price in item 7".
        /// </summary>
        public static void Throw(string message, params object[] args)
        {
            // When arguments are present, string.Format applies its usual rules, so a placeholder
            // index beyond the supplied arguments raises a FormatException here instead of the
            // DataErrorException.
            if (args != null && args.Length > 0)
                message = string.Format(message, args);
            throw new DataErrorException(message);
        }
    }

    /// <summary>
    /// Holds the single registration routine; it has no fields, so calling Initialize again just
    /// repeats the same Map calls.
    /// </summary>
    public static class ObjectInitializer
    {
        /// <summary>
        /// Each interface appears in exactly one Map call here, with the interface first and the
        /// implementing class second. Adding a registration means adding one such line.
        /// </summary>
        public static void Initialize()
        {
            ObjectsContainer.Map<ISystemSettingRepository, SystemSettingRepository>();
            ObjectsContainer.Map<IClientSystemSettingPlanRepository, ClientSystemSettingPlanRepository>();
            // The KDS history and print-settings interfaces come from the external device printer
            // framework and are written with full namespaces.
            ObjectsContainer.Map<PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds.IKdsHistoryRepository, KdsHistoryRepository>();
            // PrintDataProvider is the class bound to the template analyzer's
            // IPrintSettingsConfiguration.
            ObjectsContainer.Map<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.IPrintSettingsConfiguration, PrintDataProvider>();
            ObjectsContainer.Map<IClientPrinterRepository, ClientPrinterRepository>();
            ObjectsContainer.Map<IUserLabelPrinterRepository, UserLabelPrinterRepository>();
            ObjectsContainer.Map<IStoreApiServices, StoreApiServices>();
            ObjectsContainer.Map<IProductBestBeforeForBatchRepository, ProductBestBeforeForBatchRepository>();
            ObjectsContainer.Map<IOwnerServices, OwnerServices>();
            ObjectsContainer.Map<ILogServices, LogServices>();
            ObjectsContainer.Map<IDownloadServices, DownloadServices>();
            ObjectsContainer.Map<IPeltaLinImageDownloadService, PeltaLinImageDownloadService>();
            ObjectsContainer.Map<IUSBPrintServices, USBPrintServices>();
            ObjectsContainer.Map<IPrinterSettingRepository, PrinterSettingRepository>();
            // The same PrintHistoryRepository class backs both the print-task and the
            // print-history interfaces, so a change to that class affects lookups through either
            // one.
            ObjectsContainer.Map<IPrintTaskRepository, PrintHistoryRepository>();
            ObjectsContainer.Map<IPrintHistoryRepository, PrintHistoryRepository>();
            ObjectsContainer.Map<IUserPrinterRepository, UserPrinterRepository>();
            ObjectsContainer.Map<IPendingOrderServices, PendingOrderServices>();
            ObjectsContainer.Map<ICategoryRepository, CategoryRepository>();
            ObjectsContainer.Map<IReportRepository, ReportRepository>();
            ObjectsContainer.Map<IReportServices, ReportServices>();
            ObjectsContainer.Map<IPaymentRepository, PaymentRepository>();
            ObjectsContainer.Map<ICashierRepository, CashierRepository>();
            ObjectsContainer.Map<IAppointmentRepository, AppointmentRepository>();
            ObjectsContainer.Map<ICashierAuthRepository, CashierAuthRepository>();
            ObjectsContainer.Map<ICashierResultRepository, CashierResultRepository>();
            ObjectsContainer.Map<ICashierServices, CashierServices>();
            ObjectsContainer.Map<IProductRepository, ProductRepository>();
            ObjectsContainer.Map<ICateRepository, CateRepository>();
            ObjectsContainer.Map<IProductServices, ProductServices>();
            ObjectsContainer.Map<ICustomerServices, CustomerServices>();
            ObjectsContainer.Map<IProductDepositServices, ProductDepositServices>();
            ObjectsContainer.Map<IPrepaidCardServices, PrepaidCardServices>();
            ObjectsContainer.Map<ICutsomerRepository, CutsomerRepository>();
            ObjectsContainer.Map<ICustomerPassProductRepository, CustomerPassProductRepository>();
            ObjectsContainer.Map<ICashCouponRepository, CashCouponRepository>();
            ObjectsContainer.Map<IGuiderRepository, GuiderRepository>();
            ObjectsContainer.Map<IProductUnitRepository, ProductUnitRepository>();
            ObjectsContainer.Map<IProductBatchRepository, ProductBatchRepository>();
            ObjectsContainer.Map<IProductExtendedPropertyRepository, ProductExtendedPropertyRepository>();
            ObjectsContainer.Map<IProductTagRepository, ProductTagRepository>();
            ObjectsContainer.Map<IProductBrandRepository, ProductBrandRepository>();
            ObjectsContainer.Map<IUserOptionRepository, UserOptionRepository>();
            ObjectsContainer.Map<IFreshIdentificationCodeService, FreshIdentificationCodeService>();
            ObjectsContainer.Map<IProductUnitExchangeRepository, ProductUnitExchangeRepository>();
            ObjectsContainer.Map<IProductArrivalRepository, ProductArrivalRepository>();
            ObjectsContainer.Map<IProductPackService, ProductPackService>();
            ObjectsContainer.Map<IUserConfigRepository, UserConfigRepository>();
            ObjectsContainer.Map<IProductAttributeRepository, ProductAttributeRepository>();
            ObjectsContainer.Map<IProductPriceRepository, ProductPriceRepository>();
            ObjectsContainer.Map<IProductTagMappingRepository, ProductTagMappingRepository>();
            ObjectsContainer.Map<IStoreProductEditableRangeSettingRepository, StoreProductEditableRangeSettingRepository>();
            ObjectsContainer.Map<IPromotionRuleRepository, PromotionRuleRepository>();
            ObjectsContainer.Map<IPromotionComboRepository, PromotionComboRepository>();
            ObjectsContainer.Map<ICouponServices, CouponServices>();
            ObjectsContainer.Map<ITicketServices, TicketServices>();
            ObjectsContainer.Map<ITicketRepository, TicketRepository>();
            ObjectsContainer.Map<ITicketPaymentRepository, TicketPaymentRepository>();
            ObjectsContainer.Map<IShoppingCardRuleRepository, ShoppingCardRuleRepository>();
            // This ShoppingCardServices comes from the payment module's implementation namespace,
            // not the imported domain services namespace, so its full name is required.
            ObjectsContainer.Map<IShoppingCardServices, PeltaLin.PaymentModule.Implementations.ShoppingCardServices>();
            ObjectsContainer.Map<IShoppingCardRepository, ShoppingCardRepository>();
            ObjectsContainer.Map<IProductCommonAttributeRepository, ProductCommonAttributeRepository>();
            ObjectsContainer.Map<IProductReminderRepository, ProductReminderRepository>();
            ObjectsContainer.Map<IRestaurantTableRepository, RestaurantTableRepository>();
            ObjectsContainer.Map<IRestaurantAreaRepsoitory, RestaurantAreaRepsoitory>();
            ObjectsContainer.Map<IPassProductRepository, PassProductRepository>();
            ObjectsContainer.Map<ICouponRepository, CouponRepository>();
            // SyncConfiguration is registered as a concrete type through InstanceFactory rather
            // than ObjectsContainer. The registration uses a factory delegate that constructs a
            // new instance, and the remaining two arguments are passed as null and true.
            InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Domain.Objects.SyncConfiguration>(() => new PeltaLin.Domain.Objects.SyncConfiguration(), null, true);
            ObjectsContainer.Map<ISyncServices, SyncServices>();
            ObjectsContainer.Map<IFirstSyncProcessor, FirstSyncToDatabaseProcessor>();
            ObjectsContainer.Map<ISyncPackageRepository, SyncPackageRepository>();
            ObjectsContainer.Map<IAIProductMappingRepository, AIProductMappingRepository>();
            ObjectsContainer.Map<IAIProductMappingServices, AIProductMappingServices>();
            ObjectsContainer.Map<IAiStudyLogRepository, AiStudyLogRepository>();
            ObjectsContainer.Map<IAIProductImageCloudRepository, AIProductImageCloudRepository>();
            ObjectsContainer.Map<IAIStoreCloudServices, AIStoreCloudServices>();
            // The AI tool sync message repository here, and the retry upload repository below,
            // live in the AI sub-namespace of the repository implementations, which is not
            // imported, so both need qualified names.
            ObjectsContainer.Map<IAIToolSyncMessageRepository, PeltaLin.Domain.Repositories.Implementations.AI.AIToolSyncMessageRepository>();
            ObjectsContainer.Map<IAIToolSyncMessageService, AIToolSyncMessageService>();
            ObjectsContainer.Map<IRetryUploadDataRepository, PeltaLin.Domain.Repositories.Implementations.AI.RetryUploadDataRepository>();
            ObjectsContainer.Map<ISocketOrderPayinfosRepository, SocketOrderPayinfosRepository>();
            ObjectsContainer.Map<ISocketOrderPackageRepository, SocketOrderPackageRepository>();
            ObjectsContainer.Map<ISocketOrderItemTakeAwaySubitemRepository, SocketOrderItemTakeAwaySubitemRepository>();
        }
    }
}
