/*
 * Wires the module into the host: Init registers an HTTP platform factory under the PELTALIN_API
 * key and subscribes InitModuleConfig to application events, filtered to the
 * ApplicationInitialized state. InitModuleConfig then subscribes NotifySystemEvent to
 * external-device events and hooks three setting registrars to the settings-load event.
 * NotifySystemEvent re-reads two system settings on every call and sends the requested RFID basket
 * action to one of two reader singletons, RFIDBasket for type "1" or RFIDSiKe_DRD for type "2".
 * The handler passes results back by writing IsSuccess, Message and RetValue onto the event args
 * object it was given, not through a return value.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.PluginManage;
using PeltaLin.ExtDeviceModule.Devices;

namespace PeltaLin.SystemModule
{
    /// <summary>
    /// Module entry point. Init and Reset both return true without any check, so they report
    /// success regardless of what the registrations do.
    /// </summary>
    public class ModuleMain : IModule
    {
        /// <summary>
        /// Only registers things here; device handling is not subscribed until InitModuleConfig
        /// runs.
        /// </summary>
        public bool Init()
        {
            // 门店接口请求（PeltaLinHttp.UsePeltaLinApi）
            InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Infrastructure.Net.Http.Platform.IHttpPlatformFactory>(() => new Api.PeltaLinApiPlatformFactory(), PeltaLin.Infrastructure.Net.Http.Platform.PeltaLinHttp.PELTALIN_API);
            // The predicate lets InitModuleConfig run only for the ApplicationInitialized state.
            // It runs on a background thread, so the device and settings subscriptions appear
            // after initialization rather than during Init.
            new ApplicationEvent()
                .AddEventHandler(InitModuleConfig, ThreadOption.BackgroundThread,
                    false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        /// <summary>
        /// Does no work; nothing registered in Init or InitModuleConfig is removed here.
        /// </summary>
        public bool Reset()
        {
            return true;
        }

        /// <summary>
        /// 挂接芯片机模块通知物件
        /// </summary>
        /// <param name="applicationEvent"></param>
        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            // Every device command reaches NotifySystemEvent through this subscription, and it
            // runs on a background thread like InitModuleConfig.
            new ExtDeviceModuleEvent().AddEventHandler(NotifySystemEvent, ThreadOption.BackgroundThread, false, null);

            // 系统设置注册. Each registrar picks its pages by args.Function and args.RequestIndustry; they run on the
            // publisher's thread, so the pages are in args.SettingConfig when RaiseEvent returns.
            new SystemSettingLoadEvent().AddEventHandler(Settings.Config.SettingConfigManager.Register);
            new SystemSettingLoadEvent().AddEventHandler(Settings.Config.HostSettingConfigManager.Register);
            new SystemSettingLoadEvent().AddEventHandler(Settings.Config.TVSetting.TVSettingConfigManager.Register);
        }
        /// <summary>
        /// 收到通知后耦合设备上线
        /// </summary>
        /// <param name="moduleArgs"></param>
        private void NotifySystemEvent(ExtDeviceModuleArgs moduleArgs)
        {
            try
            {
                // Readers report problems through this out string, and every branch treats an
                // empty message as success. Starting empty means a branch that sets nothing counts
                // as no error.
                string messageString = "";
                //查询设置
                var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                //判断是否启用了设备
                if (!systemSettingRepository.EqualsValue(SystemSettingKey.IsUseRFIDBasket, "1"))
                {
                    // When the basket feature is off, both readers are disposed and the method
                    // returns. moduleArgs is not written, so its IsSuccess and Message keep
                    // whatever values they had before.
                    messageString = "未启用识别篮子，请确认！";
                    //销毁另一个设备
                    RFIDBasket.Current.Dispose();
                    RFIDSiKe_DRD.Current.Dispose();
                    return;
                }
                //判断是启用那个设备
                var SettingRFIDBasketID = systemSettingRepository.GetValue(SystemSettingKey.RFIDBasketType, "0");
                // A missing setting defaults to "0", which, like an explicit "0", disposes both
                // readers and returns.
                if (SettingRFIDBasketID == "0")
                {
                    messageString = "未选择任何识别篮子设备，请确认！";
                    //销毁另一个设备
                    RFIDBasket.Current.Dispose();
                    RFIDSiKe_DRD.Current.Dispose();
                    return;
                }
                // The null check comes after the setting checks, so a null args object can still
                // cause both readers to be disposed.
                if (moduleArgs != null)
                {
                    // Type "1" drives RFIDBasket. Each connect case disposes RFIDSiKe_DRD first,
                    // so that reader is released before this one connects.
                    if (SettingRFIDBasketID == "1")
                    {
                        switch (moduleArgs.DeviceEventAction)
                        {
                            // The parameterless connect writes nothing to moduleArgs, so callers
                            // get no result for this action.
                            case ExtDeviceEventAction.RFIDBasketConnectWithoutMsg:
                                //兼容性代码  销毁另一个设备
                                RFIDSiKe_DRD.Current.Dispose();
                                RFIDBasket.Current.ConnectWithoutMsg();
                                break;
                            case ExtDeviceEventAction.RFIDBasketConnect:
                                //兼容性代码  销毁另一个设备
                                RFIDSiKe_DRD.Current.Dispose();
                                // Success is derived only from the message. For example, a
                                // returned "" gives IsSuccess = true and Message = "".
                                RFIDBasket.Current.ConnectWithoutMsg(out messageString);
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;
                                break;
                            case ExtDeviceEventAction.RFIDBasketReadContinue://备用方法
                                // The continuous read is started before RFIDBasketDataAction is
                                // set to the caller's callback, so the callback changes only after
                                // ReadRFIDLabelContinue returns.
                                RFIDBasket.Current.ReadRFIDLabelContinue(out messageString);
                                RFIDBasket.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;
                                break;
                            case ExtDeviceEventAction.RFIDBasketRead://标准方法
                                // If RFIDDic is null after the read, the case ends with IsSuccess
                                // and Message set but RetValue left unchanged.
                                RFIDBasket.Current.ReadRFIDLabel(out messageString);
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;

                                // 把字典中的key转成List<string>返回
                                if (RFIDBasket.Current.RFIDDic == null) break;
                                List<string> sendDataList = new List<string>();
                                // RFIDDic is flattened so each key appears once per entry in its
                                // list. For example, {"A":[x,y], "B":[z]} gives ["A","A","B"]
                                // (dictionary order) and an empty list adds nothing for its key.
                                foreach (KeyValuePair<string, List<string>> keyValue in RFIDBasket.Current.RFIDDic)
                                {
                                    //如果value.count 等于 1；表示key只出现了一次 所以加入一次即可
                                    //如果value.count 等于 2；表示key出现了2次 所以要加载2次
                                    for (int j = 0; j < keyValue.Value.Count; j++)
                                    {
                                        sendDataList.Add(keyValue.Key);
                                    }
                                }
                                moduleArgs.RetValue = sendDataList;//把key 加入结果记录
                                break;
                            case ExtDeviceEventAction.RFIDBasketReadStop:
                                RFIDBasket.Current.StopReadRFIDLabel(out messageString);
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;
                                break;
                            case ExtDeviceEventAction.RFIDBasketWrite:
                                // The "as" cast gives null when SendValue is not a
                                // List<RFIDUsedlog>, and that null is what WriteRFIDLabel
                                // receives. Here success comes from the write's return value, not
                                // from the message.
                                moduleArgs.IsSuccess = RFIDBasket.Current.WriteRFIDLabel(moduleArgs.SendValue as List<RFIDUsedlog>, out messageString);
                                moduleArgs.Message = messageString;
                                break;
                            // Only this reader is disposed, and nothing is written to moduleArgs.
                            case ExtDeviceEventAction.RFIDBasketDispose:
                                RFIDBasket.Current.Dispose();
                                break;
                        }
                    }
                    else if (SettingRFIDBasketID == "2")
                    {
                        switch (moduleArgs.DeviceEventAction)
                        {
                            case ExtDeviceEventAction.RFIDBasketConnectWithoutMsg:
                                //兼容性代码  销毁另一个设备
                                RFIDBasket.Current.Dispose();
                                RFIDSiKe_DRD.Current.ConnectWithoutMsg();
                                break;
                            case ExtDeviceEventAction.RFIDBasketConnect:
                                //兼容性代码  销毁另一个设备
                                RFIDBasket.Current.Dispose();
                                RFIDSiKe_DRD.Current.ConnectWithoutMsg(out messageString);
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;
                                break;
                            case ExtDeviceEventAction.RFIDBasketReadContinue://备用方法
                                RFIDSiKe_DRD.Current.ReadRFIDLabelContinue(out messageString);
                                RFIDSiKe_DRD.Current.RFIDBasketDataAction = moduleArgs.GetRFIDBasketDataAction;
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;
                                break;
                            case ExtDeviceEventAction.RFIDBasketRead://标准方法
                                RFIDSiKe_DRD.Current.ReadRFIDLabel(out messageString);
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;

                                // 把字典中的key转成List<string>返回
                                if (RFIDSiKe_DRD.Current.RFIDDic == null) break;
                                List<string> sendDataList = new List<string>();
                                // Uses the same flattening as type "1", adding each key once per
                                // list entry.
                                foreach (KeyValuePair<string, List<string>> keyValue in RFIDSiKe_DRD.Current.RFIDDic)
                                {
                                    //如果value.count 等于 1；表示key只出现了一次 所以加入一次即可
                                    //如果value.count 等于 2；表示key出现了2次 所以要加载2次
                                    for (int j = 0; j < keyValue.Value.Count; j++)
                                    {
                                        sendDataList.Add(keyValue.Key);
                                    }
                                }
                                moduleArgs.RetValue = sendDataList;//把key 加入结果记录
                                break;
                            case ExtDeviceEventAction.RFIDBasketReadStop:
                                RFIDSiKe_DRD.Current.StopReadRFIDLabel(out messageString);
                                moduleArgs.IsSuccess = string.IsNullOrEmpty(messageString);
                                moduleArgs.Message = messageString;
                                break;
                            case ExtDeviceEventAction.RFIDBasketWrite:
                                moduleArgs.IsSuccess = RFIDSiKe_DRD.Current.WriteRFIDLabel(moduleArgs.SendValue as List<RFIDUsedlog>, out messageString);
                                moduleArgs.Message = messageString;
                                break;
                            case ExtDeviceEventAction.RFIDBasketDispose:
                                RFIDSiKe_DRD.Current.Dispose();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the publisher sees only what
                // moduleArgs held when the exception occurred. ErrorAsync is not awaited.
                var log = Infrastructure.Data.Log.LoggerFactory.GetLogger();
                log.ErrorAsync("执行外部设备查询失败：" + ex.ToString());
            }
        }
    }
}
