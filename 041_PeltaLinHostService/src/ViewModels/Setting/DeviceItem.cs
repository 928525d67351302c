/*
 * Wraps one stored UserPrinter as a bindable settings row. Most setters copy the new value into
 * UserPrint, save it through the printer repository at once and mark IsUpdatedUserPrinter. The
 * constructor fills the row on a background task. While IsTryTestState is on, setting Address,
 * ReserveAddress or DeviceType starts delayed reachability probes that update IsConnect and
 * IsReserveAddressConnect. The commands raise SystemModuleEvent requests for a test print or the
 * settings dialog, then reload fields from the returned printer. GetSettings turns the current
 * address and device type into print adapter settings.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PosTouch;

namespace PeltaLin.HostService.ViewModels.Setting
{
    /// <summary>
    /// Implements IPrintSettingsConfiguration through GetSettings, so the print pipeline can ask
    /// this row for its adapter settings.
    /// </summary>
    public class DeviceItem : Bindable, IPrintSettingsConfiguration
    {
        /// <summary>
        /// 是否在点击设备类型或修改IP地址的时候，通过远程命令下发测试打印
        /// </summary>
        public bool IsTryTestState { get; set; }
        /// <summary>
        /// 是否更新跨店打印名称设置
        /// </summary>
        public bool IsUpdateCrossStoreKdsSetting { get; set; }

        private Thread thread = null;

        /// <summary>
        /// The two lookup tables are stored before the background load starts, so the cross-store
        /// uid setter can already find matching entries. DicCrossStoreKdsSetting stays null when
        /// the list is null or empty, and Dictionary.Add throws if two entries share a uid.
        /// </summary>
        public DeviceItem(UserPrinter up, Thread parentThread, Dictionary<int, string> allDeviceTypes, List<CrossStoreKdsSetting> allCrossStoreKdsSetting)
        {
            UserPrint = up;
            DeviceTypes = allDeviceTypes;
            CrossStoreKdsSetting = allCrossStoreKdsSetting;
            if (CrossStoreKdsSetting != null && CrossStoreKdsSetting.Count > 0)
            {
                DicCrossStoreKdsSetting = new Dictionary<long, string>();
                foreach (var k in CrossStoreKdsSetting)
                {
                    DicCrossStoreKdsSetting.Add(k.uid, k.ShowPrintText);
                }
            }

            // UId and Name are set synchronously so the row can be labelled at once. Everything
            // else arrives on the background task, and NameInfo is reset first because the load
            // appends to it.
            UId = up.UId;
            Name = up.Name;
            NameInfo = string.Empty;
            // Runs as a background task, so every setter below, with its repository write and
            // probes, executes after the constructor has returned and off the caller's thread.
            Task.Factory.StartNew(() =>
            {
                // Turned on before Address, ReserveAddress and DeviceType so that their setters
                // start reachability probes. Each of those setters also saves UserPrint, so
                // loading the row saves the record again.
                IsTryTestState = true;
                Address = up.Address;
                ReserveAddress = up.ReserveAddress;
                PrintType = up.PrintType; //打印类型
                // DeviceType is assigned after both addresses, so its setter sees
                // IsEnableTestPrint and IsEnableReserveTestPrint already computed from the loaded
                // addresses.
                DeviceType = up.DeviceType; //外接设备类型
                // IsUpdateCrossStoreKdsSetting is still false at this point, so this assignment
                // only stores the uid and does not overwrite UserPrint's cross-store fields.
                // Turning the flag on afterwards makes later user choices write through.
                CrossStorePrintNameUId = up.CrossStorePrintNameUId;
                CrossStorePrintName = up.CrossStorePrintName;
                ToUserUId = up.ToUserUId;
                StoreCompany = up.StoreCompany;
                IsSendMaterialRecipe = up.IsSendMaterialRecipe;
                IsKitchenPrintUseTicketPrintDevice = up.IsKitchenPrintUseTicketPrintDevice;
                // Only the exact string "0" means off; null, empty, "1" or any other text loads as
                // on.
                IsCheckPrinterState = up.IsCheckPrinterState == "0" ? false : true;
                thread = parentThread;
                IsUpdateCrossStoreKdsSetting = true;
                if (up.PrintMode == PrintModeEnum.NetworkPrint)
                {
                    if (!up.IsKitchenPrintUseTicketPrintDevice)
                    {
                        // Falls back to the reserve address when the main one is empty. For
                        // example, no address plus reserve address R with device type 1 gives "R/"
                        // plus the KDS label, while a type other than 0 or 1 leaves just "R/".
                        string tempAddress = string.IsNullOrEmpty(up.Address) ? up.ReserveAddress : up.Address;
                        if (!string.IsNullOrEmpty(tempAddress))
                            NameInfo = NameInfo + tempAddress + "/";
                        switch (up.DeviceType)
                        {
                            case 0:
                                NameInfo += "通用票据打印机";
                                break;
                            case 1:
                                NameInfo += "安卓厨打（KDS）";
                                break;
                        }
                    }
                    else
                    {
                        NameInfo = "使用当前小票机打印".Localize();
                    }
                }
                else if (up.PrintMode == PrintModeEnum.CloudPrint)
                {
                    // For cloud printers, NameInfo shows the serial and the vendor name, and the
                    // connection state comes from the vendor's status API instead of a LAN probe.
                    NameInfo = up.CloudPrint?.SN + "/" + up.CloudPrint.Name;
                    if (!string.IsNullOrEmpty(up.CloudPrint?.SN))
                    {
                        if (up.CloudPrint.Name == "飞鹅打印机")
                        {
                            FeieResult<string> result = FeieApiUtils.QueryPrinterStatus(up.CloudPrint?.SN);
                            // The printer counts as online when the query succeeds and its data is
                            // either "2" or the localized online-status text. IsEnableTestPrint
                            // follows the same result.
                            IsConnect = IsEnableTestPrint = result.IsSuccess && (result.data == "2" || result.data == "在线，工作状态正常。".Localize());
                        }
                        else if (up.CloudPrint.Name == "芯烨打印机")
                        {
                            XpPrinterRequest xpEntity = new XpPrinterRequest();
                            xpEntity.Sn = up.CloudPrint?.SN;
                            XpResult<int> xpResult = XprinterApiUtils.QueryPrinterStatus(xpEntity);
                            // This vendor reports online as the integer 1; any other value leaves
                            // the row disconnected and test printing disabled.
                            IsConnect = IsEnableTestPrint = (xpResult.Data == 1);

                        }
                    }
                }
                else if (up.PrintMode == PrintModeEnum.DrivePrint)
                {
                    if (!string.IsNullOrEmpty(up.DrivePrintName))
                    {
                        // Driver printers with a driver name are marked connected and testable
                        // without any probe.
                        NameInfo = up.DrivePrintName + "/驱动".Localize();
                        IsConnect = IsEnableTestPrint = true;
                    }
                }
            });
        }

        /// <summary>
        /// The stored printer record that the setters write into and UpdatePrinter saves.
        /// PrintSettingCommand may replace it with the object returned from the settings dialog.
        /// </summary>
        public UserPrinter UserPrint
        {
            get;
            set;
        }

        /// <summary>
        /// 设备号
        /// </summary>
        public long UId
        {
            get;
            set;
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 是否发送配方
        /// </summary>
        public bool IsSendMaterialRecipe
        {
            get { return isSendMaterialRecipe; }
            // Every assignment, including the one during loading, saves the whole UserPrint record
            // and marks the row as changed.
            set
            {
                isSendMaterialRecipe = value;
                UserPrint.IsSendMaterialRecipe = value;
                UpdatePrinter(UserPrint);
                RaiseNotifyPropertyChanged("IsSendMaterialRecipe");
            }
        }
        private bool isSendMaterialRecipe;
        /// <summary>
        /// 厨打是否使用当前小票机打印
        /// </summary>
        public bool IsKitchenPrintUseTicketPrintDevice
        {
            get { return isKitchenPrintUseTicketPrintDevice; }
            // Changing this flag does not rebuild NameInfo. The label only switches to the
            // ticket-printer text when the row loads or PrintSettingCommand runs.
            set
            {
                isKitchenPrintUseTicketPrintDevice = value;
                UserPrint.IsKitchenPrintUseTicketPrintDevice = value;
                UpdatePrinter(UserPrint);
                RaiseNotifyPropertyChanged("IsKitchenPrintUseTicketPrintDevice");
            }
        }
        private bool isKitchenPrintUseTicketPrintDevice;
        /// <summary>
        /// 是否检查打印机状态
        /// </summary>
        public bool IsCheckPrinterState
        {
            get { return isCheckPrinterState; }
            set
            {
                isCheckPrinterState = value;
                // Stored on the record as "1" or "0", the reverse of the mapping the constructor
                // applies when loading.
                UserPrint.IsCheckPrinterState = isCheckPrinterState ? "1" : "0";
                UpdatePrinter(UserPrint);
                RaiseNotifyPropertyChanged("IsCheckPrinterState");
            }
        }
        private bool isCheckPrinterState;
        /// <summary>
        /// 设备地址 (支持IP地址或者串口配置等)
        /// </summary>
        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                // Test printing is enabled only for a non-empty value that StringHelper accepts as
                // an IP address. A serial-port setting therefore disables it and sets IsConnect to
                // false without any probe.
                IsEnableTestPrint = !string.IsNullOrEmpty(address) && StringHelper.IsIPAddress(address);
                if (IsEnableTestPrint && IsTryTestState)
                {
                    TryTestState(address);
                }
                else
                {
                    IsConnect = false;
                }
                // UserPrint is updated after the probe is scheduled. The probe first waits 800 ms
                // and then compares against the current Address, so it still sees this new value.
                UserPrint.Address = address;
                UpdatePrinter(UserPrint);
                RaiseNotifyPropertyChanged("Address");
            }
        }
        private string address;
        public string ReserveAddress
        {
            get { return reserveAddress; }
            set
            {
                reserveAddress = value;
                // Follows the same rules as Address, but for the reserve line, driving
                // IsEnableReserveTestPrint and IsReserveAddressConnect.
                IsEnableReserveTestPrint = !string.IsNullOrEmpty(reserveAddress) && StringHelper.IsIPAddress(reserveAddress);
                if (IsEnableReserveTestPrint && IsTryTestState)
                {
                    TryReserveTestState(reserveAddress);
                }
                else
                {
                    IsReserveAddressConnect = false;
                }
                UserPrint.ReserveAddress = reserveAddress;
                UpdatePrinter(UserPrint);
                RaiseNotifyPropertyChanged("ReserveAddress");
            }
        }
        private string reserveAddress;
        /// <summary>
        /// 打印类型
        /// </summary>
        public int PrintType
        {
            get;
            set;
        }

        /// <summary>
        /// 设备类型（0:网络打印机 1:KDS 2:USB-PC 3:USB-Mobile 4:通用驱动）
        /// </summary>
        public int DeviceType
        {
            get { return deviceType; }
            set
            {
                deviceType = value;
                // The KDS block is shown only for device type 1, and only in the catering industry
                // version or the Chinese-food build. The reserve address is shown only for type 0.
                IsShowKdsSetting = deviceType == 1 && (PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IsChineseFood);//快餐增加跨店打印，中餐定制版保留跨店打印
                IsShowReserveAddress = deviceType == 0;
                // Both lines are probed again without passing an address, so the probe methods
                // take their device-type branch and test the current addresses. For example,
                // switching from 0 to 1 replaces the port 9100 check with the KDS connect check.
                if (IsEnableTestPrint && IsTryTestState)
                {
                    TryTestState("", deviceType);
                }
                else
                {
                    IsConnect = false;
                }
                if (IsEnableReserveTestPrint && IsTryTestState)
                {
                    TryReserveTestState("", deviceType);
                }
                else
                {
                    IsReserveAddressConnect = false;
                }
                UserPrint.DeviceType = deviceType;
                UpdatePrinter(UserPrint);
                RaiseNotifyPropertyChanged("DeviceType");
            }
        }
        private int deviceType;

        /// <summary>
        /// 是否显示KDS设置
        /// </summary>
        public bool IsShowKdsSetting
        {
            get { return isShowKdsSetting; }
            set
            {
                isShowKdsSetting = value;
                RaiseNotifyPropertyChanged("IsShowKdsSetting");
            }
        }
        private bool isShowKdsSetting;
        public bool IsShowReserveAddress
        {
            get { return isShowReserveAddress; }
            set
            {
                isShowReserveAddress = value;
                RaiseNotifyPropertyChanged("IsShowReserveAddress");
            }
        }
        private bool isShowReserveAddress;
        /// <summary>
        /// 跨店打印名称
        /// </summary>
        public long CrossStorePrintNameUId
        {
            get { return crossStorePrintNameUId; }
            set
            {
                // Writes the cross-store fields only when IsUpdateCrossStoreKdsSetting is on and
                // the uid matches a list entry. The record then gets the entry's clientNo as its
                // name, while this row's own CrossStorePrintName is not refreshed. An unknown uid
                // or a null list only marks the row as changed and leaves UserPrint's previous
                // target in place.
                crossStorePrintNameUId = value;
                if (IsUpdateCrossStoreKdsSetting)
                {
                    var model = CrossStoreKdsSetting?.FirstOrDefault(T => T.uid == crossStorePrintNameUId);
                    if (model != null)
                    {
                        UserPrint.CrossStorePrintNameUId = model.uid;
                        UserPrint.CrossStorePrintName = model.clientNo;
                        UserPrint.ToUserUId = model.userId;
                        UserPrint.StoreCompany = model.storeCompany;
                        UpdatePrinter(UserPrint);
                    }
                    else
                        IsUpdatedUserPrinter = true;
                }
                RaiseNotifyPropertyChanged("CrossStorePrintNameUId");
            }
        }
        /// <summary>
        /// Resolves the repository from ObjectsContainer on each call and saves the given record
        /// synchronously on the caller's thread. The changed flag is set only after Update returns,
        /// so an exception leaves it as it was.
        /// </summary>
        private void UpdatePrinter(UserPrinter userPrinter)
        {
            IUserPrinterRepository userPrinterRepository = ObjectsContainer.GetObject<IUserPrinterRepository>();
            userPrinterRepository.Update(userPrinter);
            IsUpdatedUserPrinter = true;
        }
        private long crossStorePrintNameUId;
        /// <summary>
        /// 跨店打印名称
        /// </summary>
        public string CrossStorePrintName { get; set; }
        /// <summary>
        /// 跨店打印目标店铺派发账号UId
        /// </summary>
        public int ToUserUId { get; set; }
        /// <summary>
        /// 跨店打印目标店铺 总店?分店
        /// </summary>
        public string StoreCompany { get; set; }
        /// <summary>
        /// Maps each cross-store setting uid to its display text for the picker; the constructor
        /// builds it once.
        /// </summary>
        public Dictionary<long, string> DicCrossStoreKdsSetting
        {
            get { return dicCrossStoreKdsSetting; }
            set
            {
                dicCrossStoreKdsSetting = value;
                RaiseNotifyPropertyChanged("DicCrossStoreKdsSetting");
            }
        }
        private Dictionary<long, string> dicCrossStoreKdsSetting;
        public Dictionary<int, string> DeviceTypes
        {
            get { return deviceTypes; }
            set
            {
                deviceTypes = value;
                RaiseNotifyPropertyChanged("DeviceTypes");
            }
        }
        private Dictionary<int, string> deviceTypes;
        public List<CrossStoreKdsSetting> CrossStoreKdsSetting
        {
            get { return crossStoreKdsSetting; }
            set
            {
                crossStoreKdsSetting = value;
                RaiseNotifyPropertyChanged("CrossStoreKdsSetting");
            }
        }
        private List<CrossStoreKdsSetting> crossStoreKdsSetting;
        /// <summary>
        /// Written from background probes and status queries, so the change notification is raised
        /// on whichever thread sets the value.
        /// </summary>
        public bool IsConnect
        {
            get { return isConnect; }
            set
            {
                isConnect = value;
                RaiseNotifyPropertyChanged("IsConnect");
            }
        }
        public bool IsReserveAddressConnect
        {
            get { return isReserveAddressConnect; }
            set
            {
                isReserveAddressConnect = value;
                RaiseNotifyPropertyChanged("IsReserveAddressConnect");
            }
        }
        private bool isConnect;
        private bool isReserveAddressConnect;
        /// <summary>
        /// Enables the test-print button. Besides the address rules, it is forced true for driver
        /// printers and set from the status API for cloud printers.
        /// </summary>
        public bool IsEnableTestPrint
        {
            get { return isEnableTestPrint; }
            set
            {
                isEnableTestPrint = value;
                RaiseNotifyPropertyChanged("IsEnableTestPrint");
            }
        }
        public bool IsEnableReserveTestPrint
        {
            get { return isEnableReserveTestPrint; }
            set
            {
                isEnableReserveTestPrint = value;
                RaiseNotifyPropertyChanged("IsEnableReserveTestPrint");
            }
        }
        private bool isEnableTestPrint;
        private bool isEnableReserveTestPrint;

        public IViewCommand PrinterTestPrintCommand
        {
            // Builds a new command on every get. It sends the current UserPrint with IsHostPrint
            // set to true, and disables the button only until RaiseEvent returns.
            get
            {
                return new ActionCommand(obj =>
                {
                    IsEnableTestPrint = false;
                    SystemModuleArgs args = new SystemModuleArgs(SystemModuleEventAction.PrinterTestPrint);
                    args.UserPrinter = UserPrint;
                    //是否本地打印(USB-PC)
                    args.IsHostPrint = true;
                    SystemModuleEvent.Current.RaiseEvent(args);
                    IsEnableTestPrint = true;
                });
            }
        }
        public IViewCommand ReservePrinterTestPrintCommand
        {
            get
            {
                // Sends a test page to the reserve address only; ReserveTestPrint ignores an empty
                // or non-IP value.
                return new ActionCommand(obj =>
                {
                    ReserveTestPrint(ReserveAddress);
                });
            }
        }

        private string nameInfo;
        public string NameInfo
        {
            get { return nameInfo; }
            set
            {
                nameInfo = value;
                RaiseNotifyPropertyChanged("NameInfo");
            }
        }

        public IViewCommand PrintSettingCommand
        {
            get
            {
                // Opens the settings dialog through SystemModuleEvent. If a handler leaves
                // args.UserPrinter non-null, that object replaces UserPrint before any setter
                // runs, so the setters below save the returned record.
                return new ActionCommand(obj =>
                {
                    SystemModuleArgs args = new SystemModuleArgs(SystemModuleEventAction.OpenUserPrintSettings);
                    args.UserPrinter = UserPrint;
                    //是否本地打印(USB-PC)
                    args.IsHostPrint = true;
                    SystemModuleEvent.Current.RaiseEvent(args);
                    if (args.UserPrinter != null)
                    {
                        UserPrint = args.UserPrinter;
                        NameInfo = string.Empty;
                        string name = string.Empty;
                        if (args.UserPrinter.PrintMode == PrintModeEnum.NetworkPrint)
                        {
                            // DeviceType is set before the addresses, so its probes use the old
                            // address values. Each address setter then starts its own probe for
                            // the new value and cancels the source of the earlier one.
                            DeviceType = args.UserPrinter.DeviceType;
                            Address = args.UserPrinter.Address;
                            ReserveAddress = args.UserPrinter.ReserveAddress;
                            if (args.UserPrinter.IsKitchenPrintUseTicketPrintDevice)
                            {
                                NameInfo = "使用当前小票机打印".Localize();
                            }
                            else
                            {
                                // name is only the text sent to the data report. It stays empty
                                // for a kitchen printer that reuses the ticket printer.
                                name = args.UserPrinter.Name + ":网口打印机/".Localize() + args.UserPrinter.Address;
                                string tempAddress = string.IsNullOrEmpty(args.UserPrinter.Address) ? args.UserPrinter.ReserveAddress : args.UserPrinter.Address;
                                if (!string.IsNullOrEmpty(tempAddress))
                                    NameInfo = NameInfo + tempAddress + "/";
                                switch (args.UserPrinter.DeviceType)
                                {
                                    case 0:
                                        NameInfo += "通用票据打印机";
                                        break;
                                    case 1:
                                        NameInfo += "安卓厨打（KDS）";
                                        break;
                                }
                            }
                        }
                        else if (args.UserPrinter.PrintMode == PrintModeEnum.CloudPrint)
                        {
                            // Cloud printers clear both addresses, which disables LAN test
                            // printing on both lines before the status query may enable it again.
                            Address = string.Empty;
                            ReserveAddress = string.Empty;
                            if (!string.IsNullOrEmpty(args.UserPrinter.CloudPrint?.SN))
                            {
                                name = args.UserPrinter.Name + ":云打印机/".Localize() + args.UserPrinter.CloudPrint.Name;
                                NameInfo = args.UserPrinter.CloudPrint?.SN + "/" + args.UserPrinter.CloudPrint.Name;
                                if (args.UserPrinter.CloudPrint.Name == "飞鹅打印机")
                                {
                                    FeieResult<string> result = FeieApiUtils.QueryPrinterStatus(args.UserPrinter.CloudPrint?.SN);
                                    // Unlike the load path, only the data value "2" counts as
                                    // online here.
                                    IsConnect = IsEnableTestPrint = result.IsSuccess && result.data== "2";
                                }
                                else if (args.UserPrinter.CloudPrint.Name == "芯烨打印机")
                                {
                                    XpPrinterRequest xpEntity = new XpPrinterRequest();
                                    xpEntity.Sn = args.UserPrinter.CloudPrint?.SN;
                                    XpResult<int> xpResult = XprinterApiUtils.QueryPrinterStatus(xpEntity);
                                    IsConnect = IsEnableTestPrint = (xpResult.Data == 1);

                                }
                            }
                        }
                        else if (args.UserPrinter.PrintMode == PrintModeEnum.DrivePrint)
                        {
                            if (!string.IsNullOrEmpty(args.UserPrinter.DrivePrintName))
                            {
                                name = args.UserPrinter.Name + ":驱动打印机/".Localize() + args.UserPrinter.DrivePrintName;
                                NameInfo = args.UserPrinter.DrivePrintName + "/驱动".Localize();
                                IsConnect = IsEnableTestPrint = true;
                            }
                        }
                        // Reports the update even when no branch filled name, in which case an
                        // empty string is sent.
                        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.UpdatePrinter, name);
                    }
                });
            }
        }

        public void ReserveTestPrint(string ipAddr)
        {
            // Runs only for a non-empty IP address. The reserve button stays disabled until the
            // background task has called TestHelper.TestPrint for one copy and the message box
            // call has returned.
            if (!string.IsNullOrEmpty(ipAddr) && StringHelper.IsIPAddress(ipAddr))
            {
                IsEnableReserveTestPrint = false;
                Task.Factory.StartNew(() =>
                {
                    // The title is the row name plus the localized reserve-test text. The content
                    // puts the IP address in front of the title and ends with a new line.
                    string text = Name + "备用打印机测试".Localize();
                    TestHelper.TestPrint(ipAddr, text, ipAddr + text + Environment.NewLine, 1);
                    MessageBox.OKShow(MainWindowViewModel.Current.Window,
                                Name + "备用打印机打印测试已执行，请查看小票机输出打印测试页，若未输入请检查打印连接与设置情况".Localize(), "提示".Localize(),
                                "确认".Localize());
                    IsEnableReserveTestPrint = true;
                });
            }
        }

        /// <summary>
        /// 是否更新了线下打印机配置（进入关闭界面时候提示）
        /// </summary>
        public bool IsUpdatedUserPrinter { get; set; }

        /// <summary>
        /// Each probe line has its own cancellation source. A new probe cancels and disposes the
        /// previous source, so a probe that has not started yet is dropped.
        /// </summary>
        CancellationTokenSource testStateTaskSource;
        CancellationTokenSource testReserveStateTaskSource;
        /// <summary>
        /// Separate locks let probes of one line run one at a time, while the main and reserve
        /// lines can run side by side.
        /// </summary>
        object StateLock = new object();
        object ReserveStateLock = new object();
        /// <summary>
        /// 尝试测试打印机状态是否已经获取
        /// </summary>
        /// <param name="address"></param>
        private void TryTestState(string address = "", int deviceType = 0)
        {
            // Marks the row as changed before any probe result is known.
            IsUpdatedUserPrinter = true;
            if (testStateTaskSource != null)
            {
                testStateTaskSource.Cancel();
                testStateTaskSource.Dispose();
            }
            testStateTaskSource = new CancellationTokenSource();
            CancellationToken token = testStateTaskSource.Token;
            // The token only stops a task that has not started; once the body runs, it does not
            // check the token.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Waits 800 ms so quick edits can settle. The checks below read the current
                    // property values, so an address the user has since replaced is not tested in
                    // the first branch.
                    Thread.Sleep(800);
                    lock (StateLock)
                    {
                        // The first branch tests the passed address if it is still the current
                        // Address. The second branch runs when no address or a stale one was
                        // passed, and tests the current Address if the passed type equals the
                        // current DeviceType. Because the default type is 0, an address-only call
                        // with a stale address still probes the current Address when DeviceType is
                        // 0.
                        if (!string.IsNullOrEmpty(address) && Address == address)
                        {
                            IsConnect = false;
                            if (!string.IsNullOrEmpty(address) && StringHelper.IsIPAddress(address))
                            {
                                if (DeviceType == 1)
                                {
                                    // Type 1 is checked with the KDS connect call, using the
                                    // localized test text and argument 2. All other types use
                                    // NetWorkHelper.IsLANWork with port 9100 and argument 100.
                                    IsConnect = KitchenPrintSettingsViewModel.IsConnectKDS(address, "测试连接".Localize(), 2);
                                }
                                else
                                {
                                    IsConnect = NetWorkHelper.IsLANWork(address, 9100, 100);
                                }
                            }
                            else
                            {
                                IsConnect = false;
                            }
                        }
                        else if (deviceType == DeviceType)
                        {
                            IsConnect = false;
                            if (DeviceType == 1)
                            {
                                IsConnect = KitchenPrintSettingsViewModel.IsConnectKDS(Address, "测试连接".Localize(), 2);
                            }
                            else
                            {
                                IsConnect = NetWorkHelper.IsLANWork(Address, 9100, 100);
                            }
                        }
                    }
                }
                finally
                {
                    // Disposes whatever source the field holds when the probe finishes and resets
                    // it to null, so the next call has nothing to cancel.
                    if (testStateTaskSource != null)
                    {
                        testStateTaskSource.Dispose();
                        testStateTaskSource = null;
                    }
                }
            }, token);
        }

        /// <summary>
        /// 尝试测试打印机状态是否已经获取
        /// </summary>
        /// <param name="address"></param>
        private void TryReserveTestState(string address = "", int deviceType = 0)
        {
            // Mirrors TryTestState for the reserve line: the same delay, branches and checks, but
            // using ReserveAddress, its own lock and source, and IsReserveAddressConnect.
            IsUpdatedUserPrinter = true;
            if (testReserveStateTaskSource != null)
            {
                testReserveStateTaskSource.Cancel();
                testReserveStateTaskSource.Dispose();
            }
            testReserveStateTaskSource = new CancellationTokenSource();
            CancellationToken token = testReserveStateTaskSource.Token;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    Thread.Sleep(800);
                    lock (ReserveStateLock)
                    {
                        if (!string.IsNullOrEmpty(address) && ReserveAddress == address)
                        {
                            IsReserveAddressConnect = false;
                            if (!string.IsNullOrEmpty(address) && StringHelper.IsIPAddress(address))
                            {
                                if (DeviceType == 1)
                                {
                                    IsReserveAddressConnect = KitchenPrintSettingsViewModel.IsConnectKDS(address, "测试连接".Localize(), 2);
                                }
                                else
                                {
                                    IsReserveAddressConnect = NetWorkHelper.IsLANWork(address, 9100, 100);
                                }
                            }
                            else
                            {
                                IsReserveAddressConnect = false;
                            }
                        }
                        else if (deviceType == DeviceType)
                        {
                            IsReserveAddressConnect = false;
                            if (DeviceType == 1)
                            {
                                IsReserveAddressConnect = KitchenPrintSettingsViewModel.IsConnectKDS(ReserveAddress, "测试连接".Localize(), 2);
                            }
                            else
                            {
                                IsReserveAddressConnect = NetWorkHelper.IsLANWork(ReserveAddress, 9100, 100);
                            }
                        }
                    }
                }
                finally
                {
                    if (testReserveStateTaskSource != null)
                    {
                        testReserveStateTaskSource.Dispose();
                        testReserveStateTaskSource = null;
                    }
                }
            }, token);
        }

        /// <summary>
        /// 获取指定类型的打印设置
        ///     <para>注：设置无效时返回null</para>
        /// </summary>
        /// <param name="printAdapterType"></param>
        /// <returns></returns>
        public PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType, PrintAction printAction)
        {
            // The cash drawer is not opened here and beeping is on. The result is always of type
            // NetPrinter with exactly one entry.
            PrintAdapterSettings printAdapterSettings = new PrintAdapterSettings
            {
                AutoOpenCashBox = false, //前面提到过因为开钱箱数据处理要分开，这里不再处理(网络口开钱箱后小票机忙碌状态下，可能会误判打印异常)
                NetPrinters = new List<NetPrinterAddress>(),
                PrinterType = PrinterType.NetPrinter,
                Beep = true //是否蜂鸣
            };
            // Device type 0 and any unlisted value, such as 1 or 4, use PrintService; 2 maps to
            // USB_PC and 3 to UsbMobile.
            var deviceType = POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.TicketPrinterDevice.PrintService;
            switch (DeviceType)
            {
                case 0:
                    deviceType = POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.TicketPrinterDevice.PrintService;
                    break;
                case 2:
                    deviceType = POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.TicketPrinterDevice.USB_PC;
                    break;
                case 3:
                    deviceType = POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.TicketPrinterDevice.UsbMobile;
                    break;
            }
            // The single entry carries the current Address with port 9100, whatever the device
            // type.
            printAdapterSettings.NetPrinters.Add(
                new NetPrinterAddress
                {
                    Address = Address,
                    DeviceType = deviceType,
                    Port = 9100
                });


            return printAdapterSettings;
        }
    }

    public class TestHelper
    {
        public static void TestPrint(string deviceName, string title, string content, int number)
        {
        }
    }

    /// <summary>
    /// A plain key/value pair with a parameterless constructor and one that sets both values.
    /// </summary>
    public class V_Item
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public V_Item() { }
        public V_Item(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

}
