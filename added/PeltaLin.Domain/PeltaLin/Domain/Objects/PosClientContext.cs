using System;
using System.IO;
using System.Reflection;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Run-time state of this till client: which device and edition it is, its industry version
    /// and modes. The host program fills it at start-up and after sign-in; Domain code reads it.
    /// </summary>
    public static partial class PosClientContext
    {
        private static IndustryVersion industryVersion = IndustryVersion.Initializing;

        /// <summary>
        /// Raised after IndustryVersion changes to another value.
        /// </summary>
        public static event EventHandler IndustryVersionChanged;

        public static IndustryVersion IndustryVersion
        {
            get { return industryVersion; }
            set
            {
                if (industryVersion == value) return;
                industryVersion = value;
                IndustryVersionChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static SecondIndustryVersion SecondIndustryVersion { get; set; }

        /// <summary>
        /// The restaurant runs the Chinese-food (table service) mode.
        /// </summary>
        public static bool IsChineseFood { get; set; }

        /// <summary>
        /// The leisure (table service) screens run in their newer layout (the member panel shows its small header).
        /// </summary>
        public static bool IsUseNewLeisure { get; set; }

        /// <summary>
        /// The store manages products by life cycle (user config IsUseProductLifeCycle is "1");
        /// the product module's AI lists then leave out products marked as phased out.
        /// </summary>
        public static bool IsUseProductLifeCycle
        {
            get
            {
                var repository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserConfigRepository>(false);
                return repository != null && repository.GetValue(UserConfigKeys.IsUseProductLifeCycle) == "1";
            }
        }

        public static ApplicationState ApplicationState { get; set; }

        /// <summary>
        /// The device id the program's mapped system services give (ISystemServices.GetDeviceId).
        /// </summary>
        public static string DeviceId
        {
            get { return PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Services.ISystemServices>().GetDeviceId(); }
        }

        /// <summary>
        /// The same value as DeviceId.
        /// </summary>
        public static string deviceId
        {
            get { return DeviceId; }
        }

        /// <summary>
        /// The device id used before the device was re-bound, if any.
        /// </summary>
        public static string OldDeviceId { get; set; }

        public static string DeviceName { get; set; }

        /// <summary>
        /// File name of the running program (e.g. PosTouch.exe).
        /// </summary>
        public static string ApplicationExeFileName { get; set; } = Path.GetFileName(Assembly.GetEntryAssembly()?.Location ?? string.Empty);

        public static string DeviceSN { get; set; }

        /// <summary>
        /// Edition code of the installed client, e.g. PC_POS_Special_DQ for a special build.
        /// </summary>
        public static string ApplicationEdition
        {
            get { return Client.ApplicationEdition; }
        }

        private static ClientContext client;

        /// <summary>
        /// The program's mapped ClientContext, initialised when it is first read; a mapping that gives
        /// another instance (a non-singleton one, or another program's start) has that one initialised.
        /// </summary>
        private static ClientContext Client
        {
            get
            {
                var context = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ClientContext>();
                if (context != client)
                {
                    context.Initialize();
                    client = context;
                }
                return context;
            }
        }

        /// <summary>
        /// The folder the client runs from.
        /// </summary>
        public static string ApplicationPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Where downloaded packages are stored: Download under ApplicationPath unless set.
        /// </summary>
        public static string DownloadPath
        {
            get { return downloadPath ?? Path.Combine(ApplicationPath, "Download"); }
            set { downloadPath = value; }
        }
        private static string downloadPath;

        /// <summary>
        /// The fresh-supermarket store mode (second industry 生鲜超市, FreshMarket): the menu
        /// commands open the WPF screens of that mode.
        /// </summary>
        public static bool IsUseFreshMarketStoreMode
        {
            get { return SecondIndustryVersion == SecondIndustryVersion.FreshMarket; }
        }

        /// <summary>
        /// The retail-market store mode (second industry 商超便利, Market): the main-view command
        /// opens the new main view of that mode.
        /// </summary>
        public static bool IsUseRetailMarketStoreMode
        {
            get { return SecondIndustryVersion == SecondIndustryVersion.Market; }
        }

        /// <summary>
        /// The folder of the driver-print (.dpt) templates: DPT under ApplicationPath.
        /// </summary>
        public static string DptPrintTemplatePath
        {
            get { return Path.Combine(ApplicationPath, "DPT"); }
        }

        /// <summary>
        /// The program's version as its mapped ClientContext gives it.
        /// </summary>
        public static string ApplicationVersion
        {
            get { return Client.ApplicationVersion; }
        }

        /// <summary>
        /// Edition and version, e.g. PC_POS-4.62.191.4017, as the mapped ClientContext gives it.
        /// </summary>
        public static string ApplicationFullVersion
        {
            get { return Client.ApplicationFullVersion; }
        }

        /// <summary>
        /// The version packed in one number, as the mapped ClientContext packs it.
        /// </summary>
        public static int ApplicationIntVersion
        {
            get { return Client.ApplicationIntVersion; }
        }

        /// <summary>
        /// Number format of money amounts on printed slips.
        /// </summary>
        public static string MoneyFormatString { get; set; } = "0.00";

        public static bool UseTestMode { get; set; }
        public static bool UseOemMode { get; set; }
        public static bool UseFreeTrialMode { get; set; }
        public static bool UseWholesaleMode { get; set; }
        public static bool IsUseMultiColorSize { get; set; }

        /// <summary>
        /// What the till calls a product's colour and size (the column titles of the apparel lists).
        /// </summary>
        public static string ProductColorTitle { get; set; } = "颜色";
        public static string ProductSizeTitle { get; set; } = "尺码";
        public static bool IsUseInventoryLock { get; set; }
        public static bool NewSellOff { get; set; }

        /// <summary>
        /// The store server runs the automatic (daily) sell-off, so the till keeps no local
        /// automatic sell-off records (the product module's sell-off screens read it).
        /// </summary>
        public static bool WebLoopAutoSellOff { get; set; }

        /// <summary>
        /// The label spec types (template specType number and its size text, e.g. "40*30") the
        /// label screens and readers look sizes up in. The table itself is held in no part, so it
        /// starts empty and whoever loads the shop's spec types sets it.
        /// </summary>
        public static PeltaLin.Domain.Objects.Print.LabelTemplateSpec[] SpecTypeArr { get; set; } = new PeltaLin.Domain.Objects.Print.LabelTemplateSpec[0];

        public static bool IsHostService { get; private set; }
        public static bool IsHostSetting { get; private set; }

        public static void SetAsHostService()
        {
            IsHostService = true;
        }

        public static void SetAsHostSetting()
        {
            IsHostSetting = true;
        }

        /// <summary>
        /// The assembly holding the shared resources (PeltaLin.Resources), or null when it is not
        /// installed.
        /// </summary>
        public static Assembly GetPeltaLinResourcesAssembly()
        {
            return TryLoad("PeltaLin.Resources");
        }

        /// <summary>
        /// Name of the OEM edition's resource assembly, set by the host when UseOemMode is on.
        /// </summary>
        public static string OemAssemblyName { get; set; }

        /// <summary>
        /// The OEM edition's resource assembly, or null when none is named or it is absent.
        /// </summary>
        public static Assembly GetOemAssembly()
        {
            return string.IsNullOrEmpty(OemAssemblyName) ? null : TryLoad(OemAssemblyName);
        }

        private static Assembly TryLoad(string name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
