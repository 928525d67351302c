/*
 * Wires the electronic scale into the application: Init registers ScaleConnnect.Current as the
 * IScaleManagerService singleton and subscribes to two application-state events. When the
 * application is initialized, InitModuleConfig merges the module's resources, starts serving scale
 * commands raised through ElectrionicScaleModuleEvent, registers the panel factory, migrates a
 * stored scale type and may connect the scale. After a cashier logs in, and only when the 是否开启去皮提醒
 * setting is "1", one UI timer waits five seconds, shows a prompt and then asks the scale for
 * SetNetWeight. The timer field is the only state kept between calls, and Reset clears it.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.PluginManage;
using PeltaLin.ScaleManageModule.ViewModels;
using PeltaLin.ScaleManageModule.Views;
using System.Windows;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Windows.Threading;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

namespace PeltaLin.ScaleManageModule
{
    public class ModuleMain
        : IModule
    {
        internal const string ModuleName = "PeltaLin.ScaleManageModule";
        private DispatcherTimer _tareDialogDelayTimer;

        public ModuleMain()
        {
        }

        public bool Init()
        {
            // Every resolver of IScaleManagerService gets the same ScaleConnnect.Current object
            // that the handlers below also drive directly.
            InstanceFactory.Current.MapSingleton<IScaleManagerService>(ScaleConnnect.Current);
            // The filter lets InitModuleConfig run only for the ApplicationInitialized state, on
            // the thread that publishes the event.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.PublisherThread, false, eventItem => eventItem.ApplicationState == Domain.Objects.ApplicationState.ApplicationInitialized);
            // Runs on the UI thread and is filtered to AfterCashierLogin, so each login can
            // schedule the delayed prompt.
            new ApplicationEvent().AddEventHandler(ShowTareDialogAfterLogin, ThreadOption.UIThread, false, eventItem => eventItem.ApplicationState == Domain.Objects.ApplicationState.AfterCashierLogin);
            return true;
        }

        public bool Reset()
        {
            // Drops a pending prompt so no dialog appears after a reset; does nothing when no
            // timer is waiting.
            StopTareDialogDelayTimer();
            return true;
        }

        /// <summary>
        /// Only decides whether to schedule the prompt, which is shown later by
        /// OnTareDialogDelayTimerTick; an error reading the setting is logged, not thrown.
        /// </summary>
        private void ShowTareDialogAfterLogin(ApplicationEventArgs applicationEvent)
        {
            try
            {
                var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                if (repository.EqualsValue(SystemSettingKey.是否开启去皮提醒, "1"))
                {
                    LoggerFactory.GetLogger().InfoAsync("开始延迟5秒后显示去皮弹窗");
                    StartTareDialogDelayTimer();
                }
                else
                {
                    LoggerFactory.GetLogger().InfoAsync("去皮开关未开启，跳过弹窗显示");
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("去皮弹窗显示失败：{0}", ex.ToString());
            }
        }

        private void StartTareDialogDelayTimer()
        {
            // The timer is built inside a dispatcher call so that its Tick runs on the UI
            // dispatcher, where the message box is shown.
            PeltalinApplication.BeginInvoke(new Action(() =>
            {
                // Replacing any earlier timer means two logins within five seconds still give one
                // prompt, five seconds after the later login.
                StopTareDialogDelayTimer();
                _tareDialogDelayTimer = new DispatcherTimer();
                _tareDialogDelayTimer.Interval = TimeSpan.FromSeconds(5);
                _tareDialogDelayTimer.Tick += OnTareDialogDelayTimerTick;
                _tareDialogDelayTimer.Start();
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Unhooking Tick as well as stopping keeps a dropped timer from calling back; nulling the
        /// field makes the next start build a fresh timer.
        /// </summary>
        private void StopTareDialogDelayTimer()
        {
            if (_tareDialogDelayTimer == null)
            {
                return;
            }
            _tareDialogDelayTimer.Stop();
            _tareDialogDelayTimer.Tick -= OnTareDialogDelayTimerTick;
            _tareDialogDelayTimer = null;
        }

        private void OnTareDialogDelayTimerTick(object sender, EventArgs e)
        {
            // The firing timer is stopped and unhooked first, so each timer prompts once rather
            // than every five seconds.
            var timer = sender as DispatcherTimer;
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnTareDialogDelayTimerTick;
            }
            // The field is cleared only if it still holds this timer, so a tick from a replaced
            // timer cannot discard a newer pending one.
            if (_tareDialogDelayTimer == timer)
            {
                _tareDialogDelayTimer = null;
            }
            try
            {
                LoggerFactory.GetLogger().InfoAsync("5秒延迟结束，开始显示去皮弹窗");
                // SetNetWeight is requested once OKShow returns; the message box result is not
                // checked, and the outcome only reaches the log.
                MessageBox.OKShow(new BaseWindowOwner(MenuRegisterManager.GetOwnerHandle()), "为确保称重准确，请先为秤具执行去皮操作。".Localize(ModuleName), "提示".Localize(), "去皮".Localize());
                string message;
                if (ScaleConnnect.Current.SetNetWeight(out message))
                {
                    LoggerFactory.GetLogger().InfoAsync("去皮操作执行成功");
                }
                else
                {
                    LoggerFactory.GetLogger().InfoFormatAsync("去皮操作执行失败：{0}", message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("弹窗显示异常：{0}", ex.ToString());
            }
        }

        /// <summary>
        /// The resource dictionary and the command handler are in place before the panel factory is
        /// registered and before the connect attempt at the end.
        /// </summary>
        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            Application.Current.Resources.MergedDictionaries.Add(
                new ResourceDictionary
                {
                    Source = new Uri("pack://application:,,,/PeltaLin.ScaleManageModule;component/Views/Generic.xaml")
                });
            new ElectrionicScaleModuleEvent().AddEventHandler(NotifyElectrionicScaleEvent);
            // Each request for this key builds a new ElectronicScalePanel, and each panel creates
            // its own view model.
            InstanceFactory.Current.MapDelegate<UIElement>(
                () => { return new ElectronicScalePanel(); },
                "PeltaLin.ScaleManageModule.ElectronicScalePanel", false);
            var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            try
            {
                // 迁移旧型号值 "4" -> "25"
                if (repository != null)
                {
                    // A stored type of "4" is rewritten to "25"; any other value, or a null
                    // repository, leaves the setting untouched.
                    if (repository.EqualsValue(SystemSettingKey.ElecScaleType, 4.ToString()))
                    {
                        string oldType = repository.GetValue(SystemSettingKey.ElecScaleType);
                        string type = 25.ToString();
                        repository.Set(SystemSettingKey.ElecScaleType, type);
                        // Reading the value back confirms the write; success goes to the log and
                        // the trace log with old and new values, a mismatch is only logged as an
                        // error.
                        if (repository.EqualsValue(SystemSettingKey.ElecScaleType, type))
                        {
                            LoggerFactory.GetLogger().InfoFormatAsync("通讯秤旧型号配置迁移成功，OldType={0}, NewType={1}", oldType, type);
                            Infrastructure.TraceLog.Services.TraceLogger.Current.Log(Guid.NewGuid().ToString("N"), Infrastructure.TraceLog.Models.TraceEvent.系统,
                                new Dictionary<string, object> { { "oldType", oldType }, { "newType", type } }, "通讯秤旧型号配置迁移成功");
                        }
                        else
                        {
                            LoggerFactory.GetLogger().ErrorFormatAsync("通讯秤旧型号配置迁移失败，OldType={0}, TargetType={1}", oldType, type);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通讯秤旧型号配置迁移异常", ex);
            }
            // A baud rate setting of "-" skips the automatic connect; any other value starts one,
            // even after a failed migration.
            if (repository != null && repository.GetValue(SystemSettingKey.ElecScaleComBaudRate) != "-")
            {
                ScaleConnnect.Current.ConnectWithoutWarning();
            }
        }

        /// <summary>
        /// Runs the ScaleConnnect.Current call matching the command and writes IsSuccess,
        /// ScaleWeightResult and ExcuteMsg back into the same args object, which the sender reads
        /// after raising the event.
        /// </summary>
        private void NotifyElectrionicScaleEvent(ElectrionicScaleModuleArgs moduleArgs)
        {
            try
            {
                var excuteMsg = "";
                // ConnectThreadPool, GetCurrentResult and Dispose give no message and an unlisted
                // type does nothing, so ExcuteMsg becomes an empty string and IsSuccess stays
                // untouched.
                switch (moduleArgs.scaleManageType)
                {
                    case ScaleManageType.ConnectThreadPool:
                        ScaleConnnect.Current.ConnectWithoutWarning();
                        break;
                    case ScaleManageType.Connect:
                        moduleArgs.IsSuccess = ScaleConnnect.Current.SyncConnectWithoutWarning(out excuteMsg);
                        break;
                    case ScaleManageType.SetNetWeight:
                        moduleArgs.IsSuccess = ScaleConnnect.Current.SetNetWeight(out excuteMsg);
                        break;
                    case ScaleManageType.RestWeight:
                        moduleArgs.IsSuccess = ScaleConnnect.Current.RestWeight(out excuteMsg);
                        break;
                    case ScaleManageType.GetCurrentResult:
                        moduleArgs.ScaleWeightResult = ScaleConnnect.Current.CurrentResult;
                        break;
                    case ScaleManageType.Dispose:
                        ScaleConnnect.Current.Dispose();
                        break;
                }
                moduleArgs.ExcuteMsg = excuteMsg;
            }
            catch (Exception e)
            {
                // After an exception the args keep their earlier values, since ExcuteMsg is
                // assigned only once the switch completes.
                LoggerFactory.GetLogger().ErrorFormatAsync("NotifyElectrionicScaleEvent：{0}"
                    , e.ToString());
            }
        }
    }
}
