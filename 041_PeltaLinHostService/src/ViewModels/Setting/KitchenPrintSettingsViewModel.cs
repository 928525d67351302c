/*
 * Backs the kitchen print settings screen: it reads the kitchen master printer's mode, address,
 * cloud printer and driver name from system settings and turns them into display text plus
 * connection and test-print flags. It also builds one DeviceItem for each stored user printer. The
 * master printer is changed through a one-step printer setup event whose handler returns a printer
 * in the event args, and that printer is written back to settings. Network probes run on
 * background threads that write the connection flags. Cross-store kitchen display settings are
 * fetched only in the jewellery industry version and passed to every DeviceItem.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PeltaLin.HostExtension.Common;
using JsonHelper = PeltaLin.Infrastructure.Data.JsonHelper;

namespace PeltaLin.HostService.ViewModels.Setting
{
    public class KitchenPrintSettingsViewModel : Bindable
    {
        /// <summary>
        /// Loaded in the constructor, where only the stored text "1" gives true, and written back
        /// by Save as "1" or "0".
        /// </summary>
        bool isKitchenPrintUseTicketPrintDevice;
        /// <summary>
        /// 厨打是否使用票据打印机
        /// </summary>
        public bool IsKitchenPrintUseTicketPrintDevice
        {
            get { return isKitchenPrintUseTicketPrintDevice; }
            set { isKitchenPrintUseTicketPrintDevice = value; RaiseNotifyPropertyChanged("IsKitchenPrintUseTicketPrintDevice"); }
        }
        /// <summary>
        /// 总控机IP地址的实际打印列表
        /// </summary>
        List<V_Item> lstPrinterAddress = new List<V_Item>();

        /// <summary>
        /// Starts empty so that GetCanUseCrossStoreKdsSettings runs its query. After the query it
        /// holds a new list, and every DeviceItem built afterwards gets that list.
        /// </summary>
        List<CrossStoreKdsSetting> _crossStoreKdsSetting = new List<CrossStoreKdsSetting>();

        public KitchenPrintSettingsViewModel()
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Any stored value other than "1", including the empty default, gives false.
            IsKitchenPrintUseTicketPrintDevice = systemSettingRepository.GetValue(SystemSettingKey.IsKitchenPrintUseTicketPrintDevice, "") == "1";
        }

        public void InitData()
        {
            // Numeric device type choices mapped to localized labels; the same dictionary is
            // handed to each DeviceItem built below.
            var dictDevices = new Dictionary<int, string>();
            dictDevices.Add(0, "通用票据打印机".Localize());
            dictDevices.Add(1, "安卓厨打（KDS）".Localize());
            dictDevices.Add(4, "飞鹅打印机".Localize());

            // This has to come before the DeviceItems loop, because the query replaces
            // _crossStoreKdsSetting with a new list, and items built earlier would keep the old
            // one.
            if (IsUseCrocssStoreKds)
                GetCanUseCrossStoreKdsSettings();

            ISystemSettingRepository repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Assigning through the property runs its setter: in network mode it also validates
            // the address and may start a port probe.
            KitchenTotalPrinterIP = repository.GetValue(SystemSettingKey.KitchenTotalPrinterIP, "");

            string driveName = repository.GetValue(SystemSettingKey.KitchenTotalDrivePrintName, "");
            // The stored mode is text, converted to int and then to the enum. An unset value
            // defaults to "0", and non-numeric text makes Convert.ToInt32 throw.
            PrintModeEnum printMode = Convert.ToInt32(repository.GetValue(SystemSettingKey.KitchenTotalPrinterMode, "0")).Prase<PrintModeEnum>();
            if (printMode == PrintModeEnum.NetworkPrint)
            {
                KitchenTotalNameInfo = KitchenTotalPrinterIP;
            }
            else if (printMode == PrintModeEnum.CloudPrint)
            {
                var cloudPrint = JsonHelper.ToObject<CloudPrint>(repository.GetValue(SystemSettingKey.KitchenTotalCloudPrinter, ""));
                // The null-conditional access gives "/" when no cloud printer is stored; SN "A1"
                // with name "K1" would show as "A1/K1".
                KitchenTotalNameInfo = $"{cloudPrint?.SN}/{cloudPrint?.Name}";
            }
            else if (printMode == PrintModeEnum.DrivePrint)
            {
                // Driver printers are not probed. A stored name is taken as connected and
                // testable, while an empty name leaves the text and flags untouched.
                if (!string.IsNullOrWhiteSpace(driveName))
                {
                    KitchenTotalNameInfo = $"{driveName}{"/驱动".Localize()}";
                    IsEnableTestPrint = IsTotalPrinterConnect = true;
                }
            }

            IUserPrinterRepository repo = ObjectsContainer.GetObject<IUserPrinterRepository>();
            List<UserPrinter> lstPrinters = repo.GetAll();
            // With no stored printers, DeviceItems keeps its current contents and the status
            // thread is not aborted here.
            if (lstPrinters != null && lstPrinters.Count > 0)
            {
                // Clear keeps the same collection instance, so a view bound to it sees the change
                // without a property notification.
                if (DeviceItems == null)
                    DeviceItems = new ObservableCollection<DeviceItem>();
                else
                    DeviceItems.Clear();
                foreach (var up in lstPrinters)
                {
                    // Staff panel and overhead show types are rewritten to Others on the loaded
                    // UserPrinter before its DeviceItem is built.
                    if (up.DeviceType == (int)DeviceType.StaffPanel || up.DeviceType == (int)DeviceType.OverHeadShow)
                        up.DeviceType = (int)DeviceType.Others;
                    DeviceItem device = new DeviceItem(up, thread, dictDevices, _crossStoreKdsSetting);
                    DeviceItems.Add(device);
                    // Records each address with its device type code as text.
                    lstPrinterAddress.Add(new V_Item(up.Address, up.DeviceType.ToString()));
                }
                if (thread != null)
                {
                    thread.Abort();
                }
            }
        }

        /// <summary>
        /// Set by RefershDeviceStatus. InitData and Save abort it so that its probes stop writing
        /// item flags.
        /// </summary>
        Thread thread = null;
        /// <summary>
        /// Probes each item on one background thread. A KDS address gets the send-and-reply check,
        /// any other IP gets a port 9100 check with a 100 timeout, and a reserve address always
        /// gets the port check. Empty or non-IP addresses give false.
        /// </summary>
        void RefershDeviceStatus()
        {
            thread = ThreadManager.CreateBackgroundThread(obj =>
            {
                foreach (var item in DeviceItems)
                {
                    if (!string.IsNullOrEmpty(item.Address) && StringHelper.IsIPAddress(item.Address))
                    {
                        if (item.DeviceType == (int)DeviceType.KDS)
                        {
                            item.IsConnect = IsConnectKDS(item.Address, "测试连接".Localize(), 2);
                        }
                        else
                        {
                            item.IsConnect = NetWorkHelper.IsLANWork(item.Address, 9100, 100);
                        }
                    }
                    else
                    {
                        item.IsConnect = false;
                    }
                    if (!string.IsNullOrEmpty(item.ReserveAddress) && StringHelper.IsIPAddress(item.ReserveAddress))
                    {
                        item.IsReserveAddressConnect = NetWorkHelper.IsLANWork(item.ReserveAddress, 9100, 100);
                    }
                    else
                    {
                        item.IsReserveAddressConnect = false;
                    }
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Each attempt opens a new TCP socket to port 9100 with a 300 connect timeout, sends the
        /// text plus CRLF and waits up to 1000 ms for a reply of up to 50 bytes. The result is true
        /// only if that reply reads exactly "receiveSuccess". A failed connect, a mismatch or an
        /// exception each use one retry. With retryCount 2 there are at most two attempts, and with
        /// 0 or less the do-while still makes one.
        /// </summary>
        internal static bool IsConnectKDS(string ip, string writeStr, int retryCount = 2)
        {
            byte[] byteWriteData = null;

            bool IsConnect = false;

            if (!string.IsNullOrEmpty(writeStr))
            {
                // The bytes depend on Encoding.Default of the running platform, and the reply is
                // decoded the same way below.
                byteWriteData = Encoding.Default.GetBytes(writeStr + "\r\n");
            }

            do
            {
                using (Socket client = new Socket(
                    AddressFamily.InterNetwork,
                    SocketType.Stream,
                    ProtocolType.Tcp))
                {
                    try
                    {
                        SocketHelper.Connect(client, ip, 9100, 300);

                        // With no text to send, a connected socket still falls through to the
                        // retry count, so the result stays false.
                        if (client.Connected)
                        {
                            if (byteWriteData != null)
                            {
                                client.Send(byteWriteData);

                                client.ReceiveTimeout = 1000;
                                byte[] readByte = new byte[50];
                                // A receive timeout throws SocketException and is counted as a
                                // failed attempt in the catch. A zero-length read gives an empty
                                // string, which does not match.
                                int length = client.Receive(readByte, SocketFlags.None);
                                string readStr = Encoding.Default.GetString(readByte, 0, length);
                                if (readStr == "receiveSuccess")
                                {
                                    retryCount = 0;
                                    IsConnect = true;
                                    client.Close();
                                    // break leaves the do-while at once with the result true.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            IsConnect = false;
                        }

                        // Reached on no match or no connection; the loop runs again only while
                        // retries remain.
                        retryCount--;
                        client.Close();
                    }
                    catch (Exception)
                    {
                        retryCount--;
                        client.Close();
                    }
                }
            } while (retryCount > 0);

            return IsConnect;
        }

        private void GetCanUseCrossStoreKdsSettings()
        {
            // The query runs only while the list is empty. After a successful query the
            // placeholder keeps the count at one or more, so later calls skip it.
            if (_crossStoreKdsSetting == null || _crossStoreKdsSetting.Count == 0)
            {
                // The query runs as the task of a modal loading window. Its result decides below
                // whether the placeholder is added.
                var result = LoadingWindow
                .GetBuilder()
                .SetDescription("系统正在查询设备号，请稍后...".Localize())
                .SetTask(() =>
                {
                    ICrossStorePrintServices services = ObjectsContainer.GetObject<ICrossStorePrintServices>();
                    _crossStoreKdsSetting = services.QueryCanUseCrossStoreKdsSettings();
                    return true;
                }).CreateWindow().ShowDialog();
                // GetValueOrDefault treats a null dialog result as false, so no placeholder is
                // inserted.
                if (result.GetValueOrDefault() == true)
                {
                    // The "none" choice placed first. Its uid is 0, and Save counts only
                    // CrossStorePrintNameUId greater than 0 as cross-store use, so picking it
                    // counts as not in use.
                    CrossStoreKdsSetting privateSetting =
                        new CrossStoreKdsSetting()
                        {
                            uid = 0,
                            userId = 0,
                            storeCompany = "",
                            clientNo = "无".Localize()
                        };
                    _crossStoreKdsSetting.Insert(0, privateSetting);
                }

            }
        }

        ObservableCollection<DeviceItem> deviceItems = new ObservableCollection<DeviceItem>();
        /// <summary>
        /// 除厨房总控机外的其他配置的机器项
        /// </summary>
        public ObservableCollection<DeviceItem> DeviceItems
        {
            get
            {
                return deviceItems;
            }
            set
            {
                deviceItems = value;
                RaiseNotifyPropertyChanged("DeviceItems");
            }
        }
        /// <summary>
        /// 厨房总控机IP
        /// </summary>
        string kitchenTotalPrinterIP;
        /// <summary>
        /// Resolved when the object is built and shared by the IP setter, UserPrinterTotal, the
        /// setting command and TestPrint.
        /// </summary>
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        public string KitchenTotalPrinterIP
        {
            get { return kitchenTotalPrinterIP; }
            set
            {
                kitchenTotalPrinterIP = value;

                // The mode is read from settings on every assignment, so the stored mode decides
                // whether validation and probing happen, not any mode held in memory.
                var printMode = Convert.ToInt32(settingRepository.GetValue(SystemSettingKey.KitchenTotalPrinterMode, "0")).Prase<PrintModeEnum>();
                if (printMode == PrintModeEnum.NetworkPrint)
                {
                    IsEnableTestPrint = !string.IsNullOrEmpty(kitchenTotalPrinterIP) && StringHelper.IsIPAddress(kitchenTotalPrinterIP);
                    if (IsEnableTestPrint)
                    {
                        // Its own thread, not the device status one that InitData and Save abort.
                        var probeThread = ThreadManager.CreateBackgroundThread(obj =>
                        {
                            // The field is read when the thread runs, so a later assignment before
                            // then is the value probed.
                            IsTotalPrinterConnect = NetWorkHelper.IsLANWork(kitchenTotalPrinterIP, 9100, 100);
                        });
                        probeThread.Start();
                    }
                    else
                    {
                        IsTotalPrinterConnect = false;
                    }
                }

                RaiseNotifyPropertyChanged("KitchenTotalPrinterIP");
            }
        }
        string kitchenTotalNameInfo;

        public string KitchenTotalNameInfo
        {
            get { return kitchenTotalNameInfo; }
            set
            {
                kitchenTotalNameInfo = value;
                RaiseNotifyPropertyChanged("KitchenTotalNameInfo");
            }
        }

        /// <summary>
        /// Builds a new printer from stored settings on every get, not from the in-memory IP. An
        /// edited but unsaved address is therefore not what this returns.
        /// </summary>
        public UserPrinter UserPrinterTotal
        {
            get
            {
                UserPrinter printer = new UserPrinter();
                printer.Name = "厨房总控IP".Localize();
                printer.Address = settingRepository.GetValue(SystemSettingKey.KitchenTotalPrinterIP, "");
                printer.CloudPrint = JsonHelper.ToObject<CloudPrint>(settingRepository.GetValue(SystemSettingKey.KitchenTotalCloudPrinter, ""));
                printer.PrintMode = Convert.ToInt32(settingRepository.GetValue(SystemSettingKey.KitchenTotalPrinterMode, "0")).Prase<PrintModeEnum>();
                printer.DrivePrintName = settingRepository.GetValue(SystemSettingKey.KitchenTotalDrivePrintName, "");
                printer.IsKitchenTotalPrinter = true;
                return printer;
            }
        }

        public IViewCommand KitchenTotalPrinterSettingCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    UserPrinter printer = UserPrinterTotal;

                    // Raised so that a handler can run the printer setup step; the handler's
                    // choice comes back in args.UserPrinter.
                    SystemModuleArgs args = new SystemModuleArgs(SystemModuleEventAction.OneStepSetPrinter);
                    args.UserPrinter = printer;
                    args.IsHostPrint = true;
                    args.IsTotalPrint = true;
                    SystemModuleEvent.Current.RaiseEvent(args);
                    UserPrinter up = args.UserPrinter;

                    // A null printer leaves every setting and flag as it was.
                    if (up != null)
                    {
                        string printText = string.Empty;
                        // Cleared first so that the network branch can build the text by
                        // appending.
                        KitchenTotalNameInfo = string.Empty;
                        // The mode is stored before KitchenTotalPrinterIP is assigned below, so
                        // the setter sees the new mode and validates and probes the address.
                        settingRepository.Set(SystemSettingKey.KitchenTotalPrinterMode, ((int)up.PrintMode).ToString());
                        if (up.PrintMode == PrintModeEnum.NetworkPrint)
                        {                        
                            printText = $"{"网口打印机/".Localize()}{up.Address}";
                            KitchenTotalPrinterIP = up.Address;
                            if (!string.IsNullOrEmpty(up.Address))
                                KitchenTotalNameInfo = $"{KitchenTotalNameInfo}{up.Address}/";
                            switch (up.DeviceType)
                            {
                                case (int)DeviceType.KDS:
                                    KitchenTotalNameInfo += "安卓厨打（KDS）";
                                    break;
                                case (int)DeviceType.Others:
                                    KitchenTotalNameInfo += "通用票据打印机";
                                    break;
                            }
                            settingRepository.Set(SystemSettingKey.KitchenTotalPrinterIP, up.Address);
                        }
                        else if (up.PrintMode == PrintModeEnum.CloudPrint)
                        {
                            printText = $"{"云打印机/".Localize()}{up.CloudPrint.Name}";
                            KitchenTotalNameInfo = $"{up.CloudPrint?.SN}/{up.CloudPrint.Name}";
                            // The cloud printer JSON is stored only when SN is non-empty. The mode
                            // has already been saved as cloud, so an empty SN keeps whatever cloud
                            // printer was stored before.
                            if (!string.IsNullOrEmpty(up.CloudPrint?.SN))
                            {
                                if (up.CloudPrint.Name == "飞鹅打印机")
                                {
                                    var result = FeieApiUtils.QueryPrinterStatus(up.CloudPrint?.SN);
                                    // Online here means a successful query whose data is "2" or
                                    // the localized normal-status text. Both flags take that
                                    // result.
                                    var isWork = IsTotalPrinterConnect = IsEnableTestPrint = result.IsSuccess && (result.data == "2" || result.data == "在线，工作状态正常。".Localize());
                                }
                                else if (up.CloudPrint.Name == "芯烨打印机")
                                {
                                    XpPrinterRequest request = new XpPrinterRequest();
                                    request.Sn = up.CloudPrint?.SN;
                                    var result = XprinterApiUtils.QueryPrinterStatus(request);
                                    // For this printer name, status Data equal to 1 sets both
                                    // flags; any other cloud name leaves the flags unchanged.
                                    var isWork = IsTotalPrinterConnect = IsEnableTestPrint = result.Data == 1;
                                }
                                settingRepository.Set(SystemSettingKey.KitchenTotalCloudPrinter, JsonHelper.ToJson<CloudPrint>(up.CloudPrint));
                            }
                        }
                        else if (up.PrintMode == PrintModeEnum.DrivePrint)
                        {
                            // An empty driver name still leaves the mode stored as driver, with
                            // empty display text and the previous stored name kept.
                            if (!string.IsNullOrEmpty(up.DrivePrintName))
                            {
                                printText = $"{"驱动打印机/".Localize()}{up.DrivePrintName}";
                                KitchenTotalNameInfo = $"{up.DrivePrintName}{"/驱动".Localize()}";

                                settingRepository.Set(SystemSettingKey.KitchenTotalDrivePrintName, up.DrivePrintName);

                                IsTotalPrinterConnect = IsEnableTestPrint = true;
                            }
                        }
                        // printText stays empty when no branch filled it, for example a cloud
                        // printer with no name match or a driver printer with no name.
                        DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.DeviceSetting, "厨房总控：".Localize() + printText);
                    }
                });
            }
        }

        bool isTotalPrinterConnect;
        public bool IsTotalPrinterConnect
        {
            get { return isTotalPrinterConnect; }
            set 
            {
                isTotalPrinterConnect = value;
                RaiseNotifyPropertyChanged("IsTotalPrinterConnect");
            }
        }

        bool isEnableTestPrint;
        /// <summary>
        /// 是否可以测试打印
        /// </summary>
        public bool IsEnableTestPrint
        {
            get
            {
                return isEnableTestPrint;
            }
            set
            {
                isEnableTestPrint = value;
                RaiseNotifyPropertyChanged("IsEnableTestPrint");
            }
        }

        public string LocalIpInfo
        {
            get
            {
                // Builds the label from the first address NetWorkHelper reports for this machine.
                return string.Format("本机IP：{0}".Localize(), NetWorkHelper.GetFirstIP());
            }
        }

        /// <summary>
        /// 是否使用跨店厨打
        /// </summary>
        public bool IsUseCrocssStoreKds
        {
            get
            {
                // Cross-store kitchen display is tied to the jewellery industry version; Save uses
                // the same check for the stored flag.
                return PosClientContext.IndustryVersion == IndustryVersion.Jewellery;
            }
        }

        /// <summary>
        /// 测试打印命令
        /// </summary>
        public IViewCommand KitchenTotalPrinterTestPrintCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // TestPrint builds its printer from stored settings, and the ipAddr argument
                    // is not read.
                    TestPrint(KitchenTotalPrinterIP);
                });
            }
        }

        /// <summary>
        /// 厨房总控测试打印
        /// </summary>
        public void TestPrint(string ipAddr)
        {
            UserPrinter printer = UserPrinterTotal;

            // Test print stays disabled while the detect event is raised, and is set back to true
            // afterwards whatever the printer mode or earlier state.
            IsEnableTestPrint = false;

            SystemModuleArgs args = new SystemModuleArgs(SystemModuleEventAction.PrintDetect);
            args.UserPrinter = printer;
            SystemModuleEvent.Current.RaiseEvent(args);

            IsEnableTestPrint = true;
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public bool Save()
        {
            ISystemSettingRepository repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            bool saved = false;

            try
            {
                // An invalid address is not stored. In network mode it is cleared on screen and a
                // message is shown; cloud and driver modes need no address. saved still becomes
                // true. Save returns false only when an exception is thrown in this block.
                if (StringHelper.IsIPAddress(KitchenTotalPrinterIP))
                {
                    // A valid address is stored whatever the current mode.
                    repository.Set(SystemSettingKey.KitchenTotalPrinterIP, KitchenTotalPrinterIP);
                }
                else if (Convert.ToInt32(repository.GetValue(SystemSettingKey.KitchenTotalPrinterMode, "0")).Prase<PrintModeEnum>() == PrintModeEnum.NetworkPrint)
                {
                    // Assigning "" through the setter in network mode also disables test print and
                    // clears the connection flag before the message is shown.
                    KitchenTotalPrinterIP = "";
                    MessageBox.OKShow(MainWindowViewModel.Current.Window, "厨房总控机 IP 地址设置有误！".Localize(), "提示".Localize(), "确认".Localize());
                }
                saved = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(ex.Message, ex);
            }
            
            // Stops any device status probing, whether or not the settings block succeeded.
            if (thread != null)
            {
                thread.Abort();
            }

            #region 发行版设置

            // The cached user printers are cleared only when at least one item reports its printer
            // as updated.
            if (DeviceItems != null && DeviceItems.Any(T => T.IsUpdatedUserPrinter))
            {
                ProductPrinterManager.ClearUserPrinterCache();
            }

            #endregion
            #region 跨店厨打设置
            if (PosClientContext.IndustryVersion == IndustryVersion.Jewellery)
            {
                // The flag is "1" only in the jewellery version with at least one item linked to a
                // real cross-store entry. The uid 0 placeholder does not count.
                if (DeviceItems != null && DeviceItems.Any(T => T.CrossStorePrintNameUId > 0))
                {
                    repository.Set(SystemSettingKey.StoreUseCrossStoreKds, "1");
                }
                else
                {
                    repository.Set(SystemSettingKey.StoreUseCrossStoreKds, "0");
                }
            }
            else
            {
                repository.Set(SystemSettingKey.StoreUseCrossStoreKds, "0");
            }

            #endregion

            // Written even when the settings block above threw and saved is false.
            repository.Set(SystemSettingKey.IsKitchenPrintUseTicketPrintDevice, IsKitchenPrintUseTicketPrintDevice ? "1" : "0");

            return saved;
        }

        public bool CheckClipboard()
        {
            string ipaddress = "";
            // The && order means the dialog appears only when the master IP is empty and the
            // clipboard holds an IP address. It returns true only when the user accepts, and the
            // setter then validates and probes the value.
            if (KitchenTotalPrinterIP.Length == 0 && ClipboardHelper.ValidType(ValueTypeInClipboard.IpAddress, out ipaddress)
                && MessageBox.OKCancelShow(MainWindowViewModel.Current.Window, "厨打总控 IP 要填为【".Localize() + ipaddress + "】吗？".Localize()
                , "填写辅助".Localize(), "提示".Localize(), "对，填入".Localize(), "不是它".Localize()) == MessageBoxResult.OK)
            {
                KitchenTotalPrinterIP = ipaddress;
                return true;
            }
            return false;
        }
    }
}
