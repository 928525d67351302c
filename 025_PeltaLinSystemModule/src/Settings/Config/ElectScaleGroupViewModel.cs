/*
 * Builds the electronic-scale section of the system settings screen by adding an on/off switch,
 * brand, model, serial port and baud rate combo boxes, a download-and-test button and unit options
 * to the group view model given to the constructor. Port and baud rate are not saved on their own:
 * the switch's save callback writes both together as one "port-baud" string under
 * IsElectScalePortBuandRate. GetPortOrBaudRate splits that string back apart to preselect both
 * combo boxes and to decide whether the switch starts on. The test button saves the whole group,
 * downloads a device SDK for some models, then raises scale module events to connect and read one
 * weight.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls.Setting;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.CameraControl;
using PosTouch;
using PeltaLin.POSExternalDeviceServiceFramework;
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
     /// <summary>
     /// Holds no state beyond the group and the repository; every setting item lives in the group
     /// view model, and the lambdas below share locals from LoadSettingItems.
     /// </summary>
     internal class ElectScaleGroupViewModel
     {
         /// <summary>
         /// Kept so TryGetWeight can save every pending change in the group before it tests the
         /// scale.
         /// </summary>
         private SystemSettingGroupViewModel groupViewModel;

         private ISystemSettingRepository settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

         /// <summary>
         /// All setting items are registered here, so they exist as soon as the view model is
         /// constructed.
         /// </summary>
         public ElectScaleGroupViewModel(SystemSettingGroupViewModel groupViewModel)
         {
            
             this.groupViewModel = groupViewModel;
             LoadSettingItems(groupViewModel);
         }

         /// <summary>
         /// Help text for the switch's help icon; each line is localized on its own, and the joined
         /// text is passed through Localize again by the caller.
         /// </summary>
         private string GetShowIconTxt()
         {
             StringBuilder sbFunction = new StringBuilder();
             sbFunction.AppendLine("1、请先选择正确的品牌和型号，再点击【下载并测试称重】".Localize());
             sbFunction.AppendLine("2、外接通讯秤，请确认开启并连接好电源".Localize());
             sbFunction.AppendLine("3、每次更换COM口，需关闭软件重启，方能生效".Localize());
             sbFunction.AppendLine("4、如果不确定连接哪个COM口，需要一个一个COM进行测试，注意重启软件".Localize());
             return sbFunction.ToString();
         }
         /// <summary>
         /// 加载设置项
         /// </summary>
         /// <param name="groupViewModel"></param>
         private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
         {
             try
             {
                 // Captured by the value-change callback below, so the first call it receives is
                 // not reported and only later user toggles send a report.
                 bool isFirst = true;//第一次加载不记录上报
                 //启用开关
                 SettingSwitchItemViewModel isElectScale = groupViewModel.AddSettingItem("开启通讯秤".Localize(), "开启通讯秤").CaptionExtend(new HelpIcon(GetShowIconTxt().Localize())).Switch(() =>
                 {
                     // The switch's initial state comes from the saved port-baud string: it is on
                     // only when that string holds a non-empty port part.
                     return IsConnectScale();
                 });
                 isElectScale.ToLoad(groupViewModel);
                 isElectScale.SetValueChangeCallBack((newValue, oldValue) =>
                 {
                     if (!isFirst)
                     {
                         if (newValue != oldValue)
                         {
                             var reportData = string.Format("{0}通讯秤=click".Localize(), newValue ? "开启".Localize() : "关闭".Localize());
                             DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.ReportSetting, reportData);
                         }
                     }
                     // Cleared after every call, so only the first callback is skipped.
                     isFirst = false;
                 });
                 //品牌
                 var brand = groupViewModel.AddSettingItem("品牌".Localize(), "品牌").EnableBy(isElectScale).ComboBox(() =>
                 {
                     List<SettingComboBoxItemViewModel<string>.ComboBoxItem> brandList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                     // Each combo entry shows the enum description and uses the enum's integer
                     // value as its string value, so brand.Value is a numeric string such as "1".
                     var dicBrands = EnumExtensions.GetDescriptions<ElectronicScaleDeviceBrand>().ToList();
                     foreach (var item in dicBrands)
                     {
                         brandList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem()
                         {
                             DisplayText = item.Value,
                             Value = ((int)item.Key).ToString()
                         });
                     }
                     return brandList;
                 }).DefaultResultStringHandler((SystemSettingKey)98, 1.ToString());
                 //型号
                 var electScaleType = groupViewModel.AddSettingItem("型号".Localize(), "型号").EnableBy(isElectScale).ComboBox(() =>
                 {
                     List<SettingComboBoxItemViewModel<string>.ComboBoxItem> typeList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                     // The model list depends on the currently selected brand's numeric value;
                     // LoadBy(brand) ties this combo to the brand combo.
                     var typeDic = EnumExtensions.GetMoreDescriptions<ElectronicScaleDeviceType>(brand.Value).ToList();
                     // YaoHua is shown only when setting 99 already equals "2"; otherwise it is
                     // filtered out of the list.
                     if (!settingRepository.EqualsValue((SystemSettingKey)99, 2.ToString()))
                     {
                         typeDic = typeDic.Where(o => o.Key != ElectronicScaleDeviceType.YaoHua).ToList();
                     }
                     typeDic = SortTypeItemsForDisplay(typeDic, brand.Value);
                     if (typeDic != null && typeDic.Count > 0)
                     {
                         // One enum key can carry several descriptions, so several entries can
                         // share the same value and all map to the same device type.
                         foreach (var item in typeDic)
                         {
                             for (int i = 0; i < item.Value.Count; i++)
                             {
                                 typeList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem()
                                 {
                                     DisplayText = item.Value[i],
                                     Value = ((int)item.Key).ToString()
                                 });
                             }
                         }
                     }
                     return typeList;
                 }).DefaultResultStringHandler((SystemSettingKey)99).LoadBy(brand);
                 //串口
                 Dictionary<int, string> scalePortsDic = new Dictionary<int, string>();
                 int index = 0;
                 scalePortsDic.Add(0, "");
                 // Ports are read once when the group loads, which is why the help text says a COM
                 // change needs a restart to take effect.
                 string[] PortsArr = SerialPort.GetPortNames();
                 if (PortsArr != null && PortsArr.Length > 0)
                 {
                     foreach (string item in PortsArr)
                     {
                         index++;
                         scalePortsDic.Add(index, item);
                     }
                 }
                 var electScalePort = groupViewModel.AddSettingItem("串口号".Localize(), "串口号").EnableBy(isElectScale).ComboBox(() =>
                 {
                     List<SettingComboBoxItemViewModel<string>.ComboBoxItem> portList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                     foreach (var item in scalePortsDic)
                     {
                         portList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem()
                         {
                             DisplayText = item.Value,
                             Value = item.Key.ToString()
                         });
                     }
                     return portList;
                 }).SetGetValueCallBack(() =>
                 {
                     // Preselects the combo from the saved port name. With saved "COM3-9600" and
                     // the dictionary above, the result is "2". A saved port that is no longer
                     // present falls back to key 0, the empty entry.
                     KeyValuePair<int, string> dicParameter = scalePortsDic.FirstOrDefault();
                     string port = GetPortOrBaudRate(true);
                     if (!string.IsNullOrEmpty(port) && scalePortsDic.ContainsValue(port))
                         dicParameter = scalePortsDic.FirstOrDefault(T => T.Value == port);
                     return dicParameter.Key.ToString();
                 }).SetSaveChangeCallBack((string data, out string msg) =>
                 {
                     msg = "";
                     return true;
                 });

                 //波特率
                 var dicScaleBaudRates = new Dictionary<int, string>();
                 // Keys are combo values rather than rates, so lookups below go through this
                 // dictionary and not through the number itself.
                 dicScaleBaudRates.Add(0, "无".Localize());
                 dicScaleBaudRates.Add(1, "9600");
                 dicScaleBaudRates.Add(2, "19200");
                 dicScaleBaudRates.Add(4, "38400");
                 dicScaleBaudRates.Add(5, "57600");
                 dicScaleBaudRates.Add(6, "115200");
                 var electScaleBaudRate = groupViewModel.AddSettingItem("波特率".Localize(), "波特率").EnableBy(isElectScale).ComboBox(() =>
                 {
                     List<SettingComboBoxItemViewModel<string>.ComboBoxItem> baudRateList = new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>();
                     foreach (var item in dicScaleBaudRates)
                     {
                         baudRateList.Add(new SettingComboBoxItemViewModel<string>.ComboBoxItem()
                         {
                             DisplayText = item.Value,
                             Value = item.Key.ToString()
                         });
                     }
                     return baudRateList;

                 }).SetGetValueCallBack(() =>
                 {
                     KeyValuePair<int, string> dicParameter = dicScaleBaudRates.FirstOrDefault();
                     string baudRate = GetPortOrBaudRate(false);
                     if (!string.IsNullOrEmpty(baudRate) && dicScaleBaudRates.ContainsValue(baudRate))
                         dicParameter = dicScaleBaudRates.FirstOrDefault(T => T.Value == baudRate);
                     // An unknown or empty saved rate would select "无" (none), so the combo falls
                     // back to key 1, 9600.
                     if (dicParameter.Key == 0) return 1.ToString();
                     return dicParameter.Key.ToString();
                 }).SetSaveChangeCallBack((string data, out string msg) =>
                 {
                     msg = "";
                     return true;
                 });

                 // Saves port and baud rate as one string. With port key 2 mapped to "COM3" and
                 // baud key 1 mapped to "9600", it stores "COM3-9600". Choosing the empty port
                 // entry stores "-9600", whose empty port part makes IsConnectScale return false
                 // on the next load.
                 isElectScale.SetSaveChangeCallBack((bool data, out string msg) =>
                 {
                     // "-" is the value written when the scale is off or the combo values don't
                     // parse; it splits into an empty port and an empty rate.
                     string settingValue = "-";
                     if (data)
                     {
                         int port = 0;
                         int baudRate = 0;
                         if (int.TryParse(electScalePort.Value, out port)
                             && int.TryParse(electScaleBaudRate.Value, out baudRate))
                         {
                             settingValue = scalePortsDic[port] + "-" + dicScaleBaudRates[baudRate];
                             if (!isElectScale.Value)
                                 settingValue = "-";
                         }
                         settingRepository.Set(SystemSettingKey.IsElectScalePortBuandRate, settingValue);
                     }
                     else
                     {
                         settingRepository.Set(SystemSettingKey.IsElectScalePortBuandRate, settingValue);
                         // Turning the switch off also raises a Dispose event so the scale module
                         // releases the device.
                         new ElectrionicScaleModuleEvent().RaiseEvent(new ElectrionicScaleModuleArgs(ScaleManageType.Dispose));
                     }
                     msg = "";
                     return true;
                 });

                 groupViewModel.AddSettingItem("下载并测试称重".Localize(), "下载并测试称重").EnableBy(isElectScale).Button("下载并测试称重".Localize(), o =>
                 {
                     // Passes the model combo's value, the enum's integer as a string, to choose
                     // between downloading an SDK and testing directly.
                     DownloadTryGetWeight(electScaleType.Value);
                 });

                 // These two switches are added only for this one industry and sub-industry pair,
                 // and unlike the rest they are not tied to the scale switch.
                 if (PosClientContext.IndustryVersion == PeltaLin.Domain.Objects.IndustryVersion.stationerySpecialty && PosClientContext.SecondIndustryVersion == PeltaLin.Domain.Objects.SecondIndustryVersion.Imports)
                 {
                     groupViewModel.AddSettingItem("多份称重去皮".Localize(), "多份称重去皮").Switch().DefaultResultBoolToIntHandler((SystemSettingKey)543, false);
                     groupViewModel.AddSettingItem("连续称重".Localize(), "连续称重").Switch().DefaultResultBoolToIntHandler((SystemSettingKey)204, false);
                 }
                 // The default is "1" for the Fresh industry and "0" for all others.
                 var isElectScaleOpenUnit = groupViewModel.AddSettingItem("开启称重换算").EnableBy(isElectScale).Switch().DefaultResultBoolToIntHandler((SystemSettingKey)263, false, PosClientContext.IndustryVersion == PeltaLin.Domain.Objects.IndustryVersion.Fresh ? "1" : "0");
                 isElectScaleOpenUnit.ToLoad(groupViewModel);
                 //后台设置显示kg，此处代码不加载UI无关紧要
                 settingRepository.Set(SystemSettingKey.ElectScaleWeightUnitDisplayType, 0.ToString());
                 groupViewModel.AddSettingItem("电子秤单位".Localize(), "电子秤单位").TextBlock(() =>
                 {
                     return "千克".Localize();
                 });
                 // Runs for each item in the group; every item stays visible except the unit row,
                 // which is shown only while both the scale switch and the conversion switch are
                 // on.
                 groupViewModel.SetGroupLoadCallback(o =>
                 {
                     var b = true;
                     switch (o.Caption)
                     {
                         case "电子秤单位":
                             b = isElectScale.Value ? isElectScaleOpenUnit.Value : false;
                             break;
                     }
                     o.IsVisibility = b;
                 });
             }
             catch (Exception ex)
             {

             }
         }

         /// <summary>
         /// 开启称重是否配置按钮，是否将硬件加载（通过默认设置的串口波特率系统启动时验证）
         /// </summary>
         /// <returns></returns>
         private bool IsConnectScale()
         {
             // Only the port part is checked; a saved string like "-9600" still counts as off.
             bool isOpen = false;
             string defaultPort = GetPortOrBaudRate(true);
             if (!string.IsNullOrEmpty(defaultPort))
             {
                 isOpen = true;
             }
             return isOpen;
         }
         /// <summary>
         /// 兼容旧版简易电子秤设置串口的方式
         /// </summary>
         /// <returns></returns>
         private string GetPortOrBaudRate(bool isPort)
         {
             var settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
             var setting = settingRepository.GetValue(SystemSettingKey.IsElectScalePortBuandRate, "");
             string defaultPort = "";
             string defaultBaudRate = "";
             if (!string.IsNullOrEmpty(setting) && setting.Contains("-"))
             {
                 string[] item = setting.Split('-');
                 defaultPort = item[0];
                 defaultBaudRate = item[1];
             }
             if (isPort)
                 return defaultPort;
             return defaultBaudRate;
         }

         /// <summary>
         /// 存在国产电子秤，将国产电子秤放置第一个
         /// </summary>
         /// <param name="source"></param>
         /// <param name="brandValue"></param>
         /// <returns></returns>
         private List<KeyValuePair<ElectronicScaleDeviceType, List<string>>> SortTypeItemsForDisplay(List<KeyValuePair<ElectronicScaleDeviceType, List<string>>> source, string brandValue)
         {
             // A null list becomes an empty list, so the caller's count check and loop run safely.
             if (source == null)
                 return new List<KeyValuePair<ElectronicScaleDeviceType, List<string>>>();
             int brand;
             if (!int.TryParse(brandValue, out brand))
                 return source;
             // Only brand 1 is reordered; a non-numeric value or any other brand keeps the
             // incoming order.
             if (brand != 1)
                 return source;
             // Sorting descending on a bool puts DomesticScale (true) first. OrderByDescending is
             // stable, so the other models keep their relative order.
             return source.OrderByDescending(o => o.Key == ElectronicScaleDeviceType.DomesticScale).ToList();
         }

         /// <summary>
         /// 验证当前是否有SKD，没有则下载，有则测试获取重量
         /// </summary>
         /// <param name="scaleType"></param>
         /// <returns></returns>
         private void DownloadTryGetWeight(string scaleType)
         {
             ElectronicScaleDeviceType type;
             // Enum.TryParse also accepts the numeric strings the combo provides; an empty value,
             // such as no model selected, fails and shows the SDK-not-found message.
             if (!Enum.TryParse(scaleType, out type))
             {
                 AppMessageBox.Show("未找到指定设备SDK！".Localize(), FormStartPosition.CenterScreen, null);
                 return;
             }
             switch (type)
             {
                 // These models go straight to the weight test without a download.
                 case ElectronicScaleDeviceType.YaoHua:
                 case ElectronicScaleDeviceType.FujiA:
                 case ElectronicScaleDeviceType.K344:
                 case ElectronicScaleDeviceType.MT30P:
                 case ElectronicScaleDeviceType.YinKe:
                 case ElectronicScaleDeviceType.YiLi:
                 case ElectronicScaleDeviceType.AB:
                 case ElectronicScaleDeviceType.CP_Serial:
                 case ElectronicScaleDeviceType.YDH:
                    TryGetWeight(type); break;
                default://通讯秤直接下载sdk，测试重量
                    int index = int.Parse(scaleType);
                    // DomesticScale has no SDK package of its own name, so the XinWayB package is
                    // downloaded and tested in its place.
                    if (type == ElectronicScaleDeviceType.DomesticScale)
                        type = ElectronicScaleDeviceType.XinWayB;
                    // The enum name forms both the remote file path and the local archive name.
                    var name = type.ToString();
                    var message = "";
                    if (WaitingWorkerThread.Lock("下载通讯秤SDK".Localize(), "系统正在下载通讯秤SDK，请稍后...".Localize(), () =>
                    {
                        var downloadService = InstanceFactory.GetObject<IDownloadServices>();
                        return downloadService.DownloadGZipFileWithDecompress(string.Format("pospaltouch/{0}.exe", name),
                            name + ".GZip", DeviceSDKHelper.ElectronicScaleDeviceSdkPath, update =>
                            {//下载文件名，zip文件名，通讯秤SDK保存路径
                                // Keeps the latest status or error text from the download so it
                                // can be appended to the failure message.
                                message = update.Message;//执行返回的信息或者错误信息
                            });
                    }))
                    {
                        //开启获取重量线程
                        TryGetWeight(type);
                    }
                    else
                    {
                        // Runs when the locked download work returns false; the last captured
                        // download message is added to the error.
                        AppMessageBox.Show("下载通讯秤SDK失败，请检查！".Localize() + message, FormStartPosition.CenterScreen, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// 测试获取称重重量
        /// </summary>
        /// <param name="electronicScaleDeviceType"></param>
        private void TryGetWeight(ElectronicScaleDeviceType electronicScaleDeviceType)
        {
            string msg = "";
            // Saves the whole group first, so the switch's save callback writes the port-baud
            // string before the connect event runs; if saving fails, no test is run and no message
            // is shown.
            if (!groupViewModel.Save(out msg))
                return;
            string message = "";
            // The lambda always returns true, so the outcome travels only through the captured
            // message string, which is shown after the wait completes.
            WaitingWorkerThread.LockForWPF("正在测试连接通讯秤".Localize(), () =>
            {
                var getService = new ElectrionicScaleModuleEvent();
                var argsPool = new ElectrionicScaleModuleArgs(ScaleManageType.Connect);
                getService.RaiseEvent(argsPool);
                // Gives the connect handler 800 ms before IsSuccess is read.
                Thread.Sleep(800);
                if (argsPool.IsSuccess)
                {
                    // A new args object is used for the read, so IsSuccess and the weight result
                    // of the connect call are not reused.
                    argsPool = new ElectrionicScaleModuleArgs(ScaleManageType.GetCurrentResult);
                    getService.RaiseEvent(argsPool);
                    // A missing result counts as 0, so the test passes only when a positive weight
                    // is on the scale.
                    var weight = argsPool.ScaleWeightResult?.Weight ?? 0;
                    StringBuilder messagetemp = new StringBuilder();
                    if (weight > 0.0m)
                    {
                        messagetemp.Append("下载通讯秤SDK并测试称重成功！".Localize());
                    }
                    else
                    {
                        messagetemp.Append("测试通讯秤取重失败！\n请参照下列步骤检查，然后再测试称重\n1.将通讯秤正确连接收银机\n2.选择正确的通讯秤品牌/型号/波特率\n3.选择其他串口号再次测试称重\n4.电子秤上放置物体称重".Localize());
                    }
                    // For YaoHua, a hint to switch the scale to C1 mode and use the generic model
                    // is added to both the success and the failure text.
                    if (electronicScaleDeviceType == ElectronicScaleDeviceType.YaoHua)
                    {
                        messagetemp.AppendLine();
                        messagetemp.AppendLine();
                        messagetemp.AppendLine("将顶尖PS1X系列通讯秤改为C1模式".Localize());
                        messagetemp.AppendLine("选择【顶尖】-【通用】型号进行使用".Localize());
                        messagetemp.Append("重量读取速度更快，更稳定！".Localize());
                    }
                    message = messagetemp.ToString();
                }
                else
                    message = argsPool.ExcuteMsg;
                return true;
            }
            );
            PeltaLin.UIKit.Controls.MessageBox.OKShow(null, message, "系统提示".Localize());
        }
    }
}
