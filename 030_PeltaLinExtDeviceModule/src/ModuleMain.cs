/*
 * Plugs the external-device features into the point-of-sale host. Once a cashier has logged in, it
 * registers a scale-transfer menu entry, subscribes to external-device events and maps a monitor
 * service as a singleton. Incoming events are dispatched by their DeviceEvent. RFID requests go
 * through NotifyRFIDDevice, which reads system settings on every call to pick one of three device
 * singletons. The outcome is written back onto the same event-args object, so the publisher reads
 * IsSuccess, Message and RetValue from it once the handler returns on the publisher thread.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.PluginManage;
using PeltaLin.ExtDeviceModule.Serivce;
using PeltaLin.ExtDeviceModule.Devices;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using System.Windows;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.UIKit;

namespace PeltaLin.ExtDeviceModule
{
    /// <summary>
    /// 扩展设备模块_模块入口
    /// </summary>
    public class ModuleMain : IModule
    {
        /// <summary>
        /// Only subscribes the real setup, filtered to the AfterCashierLogin state, so menus and
        /// device handlers are not registered before a cashier logs in; returning true reports the
        /// module as initialised.
        /// </summary>
        public bool Init()
        {
            // 登入后初始化
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.PublisherThread, false, item => item.ApplicationState == ApplicationState.AfterCashierLogin);

            return true;
        }

        /// <summary>
        /// There is no module state to reset, so this always reports success.
        /// </summary>
        public bool Reset()
        {
            return true;
        }

        /// <summary>
		/// 加载时初始化扩展设备模块。
		/// </summary>
		public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            //注册模块
            MenuRegisterLinq.SetCommand(MenuRegisterLinq.SetImage(MenuRegisterLinq.SetDataReport(MenuRegisterLinq.DisplayInShortcut(MenuRegisterLinq.DisplayInMainMenu(MenuRegisterLinq.AddIndustryVersion(MenuRegisterManager.Create("传秤".Localize(), MenuIds.FastTransScale, MenuCategory.POS), IndustryVersion.Fresh, SecondIndustryVersion.Normal)), false), DataReportKey.RK_FAST_TRANS_SCALE_CLIEK_COUNT), "\uE702", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_FastTransScale.png"), new ActionCommand(OpenFastTransScale));

            // The filter is null, so every ExtDeviceModuleEvent reaches NotifySystemEvent, on the
            // thread that published it.
            new ExtDeviceModuleEvent().AddEventHandler(NotifySystemEvent, ThreadOption.PublisherThread, false, null);

            //电子秤
            InstanceFactory.Current.MapSingleton<IPosToMonitorService>(new PosToMonitorService());
        }

        /// <summary>
        /// 接收系统消息
        /// </summary>
        /// <param name="moduleArgs"></param>
        private void NotifySystemEvent(ExtDeviceModuleArgs moduleArgs)
        {
            // Exceptions from devices or dialogs are logged here instead of propagating back to
            // the event publisher.
            try
            {
                // Null args are ignored silently, with nothing logged.
                if (moduleArgs == null)
                {
                    return;
                }

                switch (moduleArgs.DeviceEvent)
                {
                    case ExtDeviceEvent.NotifyRFIDDevice:
                        NotifyRFIDDevice(moduleArgs);
                        break;
                    case ExtDeviceEvent.ShowRFIDWriteOff:
                        #region 扩展杂货设备
                        // Re-enters this handler with a stop-reading action so that continuous
                        // basket reading ends before the write-off dialog opens; which branch that
                        // call reaches depends on the DeviceEvent the args constructor assigns.
                        NotifySystemEvent(new ExtDeviceModuleArgs(ExtDeviceEventAction.RFIDBasketReadStop));
                        // ShowDialog blocks until the window closes, so the model is disposed only
                        // after the dialog is finished with it.
                        using (var model = new RFIDWriteOffModel())
                        {
                            var view = new Views.RFIDWriteOffWindow(model);
                            // The owner comes from the event args, so the dialog is parented to
                            // whichever window raised the event.
                            view.SetOwner(moduleArgs);
                            view.ShowDialog();
                        }
                        #endregion
                        break;
                    case ExtDeviceEvent.ShowScaleTransfer:
                        // This path and the menu command open the same scale-transfer dialog.
                        OpenFastTransScale();
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs the full exception text asynchronously; the caller gets no other failure
                // signal, and any fields already set on the args stay as they are.
                LoggerFactory.GetLogger().ErrorAsync("执行外部设备模块化失败：" + e.ToString());
            }
        }

        /// <summary>
        /// Picks the RFID device type from settings and forwards the requested action to that
        /// device's singleton. Types "1" and "2" are the two basket readers, and "3" is the scan
        /// device used in the fast-food edition. For most actions, IsSuccess is true exactly when
        /// the device left message empty.
        /// </summary>
        private void NotifyRFIDDevice(ExtDeviceModuleArgs moduleArgs)
        {
            string message = "";
            string rfidDevice = string.Empty;
            var systemSettingRep = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

            //兼容快餐版本判断领取物品扫描设备
            if (PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.ChineseFood)
            {
                // In the fast-food edition, the pick-up QR-code setting takes priority: the value
                // "1" forces type "3" and skips the basket settings entirely.
                if (systemSettingRep.EqualsValue(SystemSettingKey.PickUpQrCodeDevice, "1"))
                {
                    rfidDevice = "3";
                }
            }

            // In every other case the basket must be enabled and a type chosen. Otherwise both
            // basket readers are disposed and the action is dropped without touching moduleArgs,
            // so IsSuccess and Message keep their earlier values.
            if (rfidDevice != "3")
            {
                if (!systemSettingRep.EqualsValue(SystemSettingKey.IsUseRFIDBasket, "1"))
                {
                    message = "未启用识别篮子，请确认！".Localize();
                    RFIDBasket.Current.Dispose();
                    RFIDSiKe_DRD.Current.Dispose();
                    return;
                }

                // A missing setting defaults to "0", which is handled the same as no device
                // selected. Any value other than "1", "2" or "3" falls through all the branches
                // below and does nothing.
                rfidDevice = systemSettingRep.GetValue(SystemSettingKey.RFIDBasketType, "0");
                if (rfidDevice == "0")
                {
                    message = "未选择任何识别篮子设备，请确认！".Localize();
                    RFIDBasket.Current.Dispose();
                    RFIDSiKe_DRD.Current.Dispose();
                    return;
                }
            }

            #region RFID外部设备：0无RFID设备 1.艾其品RFID设备 2.RFID思科2100读写器 3.(快餐版本使用于扫码)YCD

            if (rfidDevice == "1")//艾其品RFID设备
            {
                switch (moduleArgs.DeviceEventAction)
                {
                    // Connecting one reader first disposes the other, so only one basket reader
                    // holds the hardware at a time.
                    case ExtDeviceEventAction.RFIDBasketConnectWithoutMsg://连接
                        RFIDSiKe_DRD.Current.Dispose();
                        RFIDBasket.Current.ConnectWithoutMsg();
                        break;
                    case ExtDeviceEventAction.RFIDBasketConnect://连接
                        RFIDSiKe_DRD.Current.Dispose();
                        // The overload with an out message reports errors through it; an empty
                        // message means the connection succeeded.
                        RFIDBasket.Current.ConnectWithoutMsg(out message);
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadContinue://启动RFID识别
                        // The two flags choose the continuous-read mode: (false, false), (true,
                        // false) and (true, true) for the three actions. The callback from the
                        // args is attached after the read starts and replaces any earlier one.
                        RFIDBasket.Current.ReadRFIDLabelContinue(false, false, out message);
                        RFIDBasket.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadContNotInvert://开启RFID识别
                        RFIDBasket.Current.ReadRFIDLabelContinue(true, false, out message);
                        RFIDBasket.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadContOnlyRead://开启RFID识别
                        RFIDBasket.Current.ReadRFIDLabelContinue(true, true, out message);
                        RFIDBasket.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketRead://更新RFID数据
                        RFIDBasket.Current.ReadRFIDLabel(out message);
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        if (RFIDBasket.Current.RFIDDic != null) 
                        {
                            // The Dictionary constructor copies the key/list pairs, but the lists
                            // inside are the device's own. If the device has no dictionary,
                            // RetValue is left unchanged.
                            moduleArgs.RetValue = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>(RFIDBasket.Current.RFIDDic);
                        }
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadStop://关闭RFID识别
                        RFIDBasket.Current.StopReadRFIDLabel(out message);
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketWrite://写入RFID号
                        // SendValue is cast with as, so anything other than a List<RFIDUsedlog>
                        // reaches the writer as null. Here success comes from the writer's return
                        // value, not from message.
                        moduleArgs.IsSuccess = RFIDBasket.Current.WriteRFIDLabel(moduleArgs.SendValue as System.Collections.Generic.List<PeltaLin.Domain.Objects.RFIDUsedlog>, out message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketDispose://断开
                        // Disconnecting sets no result fields on the args.
                        RFIDBasket.Current.Dispose();
                        break;
                    default:
                        break;
                }
            }
            else if (rfidDevice == "2")//RFID思科2100读写器
            {
                // Mirrors the type "1" branch action for action, with the roles of the two readers
                // swapped.
                switch (moduleArgs.DeviceEventAction)
                {
                    case ExtDeviceEventAction.RFIDBasketConnectWithoutMsg://连接
                        RFIDBasket.Current.Dispose();
                        RFIDSiKe_DRD.Current.ConnectWithoutMsg();
                        break;
                    case ExtDeviceEventAction.RFIDBasketConnect://连接
                        RFIDBasket.Current.Dispose();
                        RFIDSiKe_DRD.Current.ConnectWithoutMsg(out message);
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadContinue://启动RFID识别
                        RFIDSiKe_DRD.Current.ReadRFIDLabelContinue(false, false, out message);
                        RFIDSiKe_DRD.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadContNotInvert://开启RFID识别
                        RFIDSiKe_DRD.Current.ReadRFIDLabelContinue(true, false, out message);
                        RFIDSiKe_DRD.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadContOnlyRead://开启RFID识别
                        RFIDSiKe_DRD.Current.ReadRFIDLabelContinue(true, true, out message);
                        RFIDSiKe_DRD.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketRead://更新RFID数据
                        RFIDSiKe_DRD.Current.ReadRFIDLabel(out message);
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        if (RFIDSiKe_DRD.Current.RFIDDic != null)
                        {
                            moduleArgs.RetValue = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>(RFIDSiKe_DRD.Current.RFIDDic);
                        }
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadStop://关闭RFID识别
                        RFIDSiKe_DRD.Current.StopReadRFIDLabel(out message);
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketWrite://写入RFID号
                        moduleArgs.IsSuccess = RFIDSiKe_DRD.Current.WriteRFIDLabel(moduleArgs.SendValue as System.Collections.Generic.List<PeltaLin.Domain.Objects.RFIDUsedlog>, out message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketDispose://断开
                        RFIDSiKe_DRD.Current.Dispose();
                        break;
                    default:
                        break;
                }
            }
            else if (rfidDevice == "3")
            {
                // The SDK is initialised on every type "3" call, before any action is dispatched.
                DeviceSDKHelper.InitializeSdk();

                switch (moduleArgs.DeviceEventAction)
                {
                    case ExtDeviceEventAction.RFIDBasketRead://开始识别
                        // One-shot read: the caller's callback replaces the current one, a read is
                        // triggered and then the timer is suspended.
                        RFID_YCD.Current.RFIDDataCallBackAction = moduleArgs.RFIDDataCallBackAction;
                        RFID_YCD.Current.ReadRFIDTag();

                        #region 挂起计时器
                        RFID_YCD.Current.DisableTimer();
                        #endregion

                        // message is never assigned in this case, so IsSuccess is always true
                        // here.
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketConnect://连接
                        RFID_YCD.Current.ConnectMsg(out message);

                        #region 挂起计时器
                        RFID_YCD.Current.DisableTimer();
                        #endregion

                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadContinue://快餐入口
                        #region 开启计时器
                        // The timer is enabled for repeated scanning. A main callback that is
                        // already set is kept, so the first caller's callback stays until ReadStop
                        // clears it. The settings callback is always replaced by this caller's,
                        // which may be null.
                        RFID_YCD.Current.EnabledTimer();
                        #endregion

                        if (RFID_YCD.Current.RFIDDataCallBackAction == null)
                        {
                            RFID_YCD.Current.RFIDDataCallBackAction = moduleArgs.RFIDDataCallBackAction;
                        }
                        RFID_YCD.Current.SettingRFIDDataCallBackAction = null;
                        RFID_YCD.Current.SettingRFIDDataCallBackAction = moduleArgs.SettingRFIDDataCallBackAction;

                        RFID_YCD.Current.ReadRFIDTag();//扫码入口
                        moduleArgs.RetValue = "";//防止 log 错误
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        moduleArgs.Message = message;
                        break;
                    case ExtDeviceEventAction.RFIDBasketReadStop://界面关闭;此时不销毁对象，只挂起计时器并清除回调
                        #region 挂起计时器
                        RFID_YCD.Current.DisableTimer();
                        #endregion

                        RFID_YCD.Current.RFIDDataCallBackAction = null;
                        RFID_YCD.Current.SettingRFIDDataCallBackAction = null;
                        // Unlike the other cases, Message is not written here.
                        moduleArgs.IsSuccess = string.IsNullOrEmpty(message);
                        break;
                    case ExtDeviceEventAction.RFIDBasketDispose://退出
                        // Only this action releases the type "3" device object.
                        RFID_YCD.Current.Dispose();
                        break;
                    default:
                        break;
                }
            }

            #endregion
        }

        /// <summary>
        /// 传秤
        /// </summary>
        private void OpenFastTransScale()
        {
            try
            {
                var scaleTransferView = new ScaleTransferView();
                // The owner is the handle supplied by the menu manager, for both the menu command
                // and the event path.
                scaleTransferView.SetOwner(MenuRegisterManager.GetOwnerHandle());
                scaleTransferView.ShowDialog();
            }
            catch (Exception e)
            {
                // On failure the dialog simply does not appear, and the error is logged with its
                // exception.
                LoggerFactory.GetLogger().ErrorAsync("传秤商品界面打开失败：", e);
            }
        }
    }
}
