/*
 * Registers the message center module: its services and views in the instance factory, its menu
 * entry, its system settings page, and the notifications it raises at startup. Init only maps
 * factories and subscribes to two application events; the rest of the setup waits for those
 * events. When the application is initialized, InitModuleConfig installs the notification filter
 * and subscriber, hooks setting-load and module events, and registers the menu. When the main
 * window has loaded, OnMainWindowLoaded fetches service reminder messages and either opens each
 * one as a web page or publishes it as a notification. MessageCenterModuleEventHandler opens
 * either the message center window or the web order notification settings window.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.MessageCenterModule.Models;
using PeltaLin.MessageCenterModule.Services;
using PeltaLin.MessageCenterModule.ViewModels;
using PeltaLin.MessageCenterModule.ViewModels.PrintHistory;
using PeltaLin.MessageCenterModule.Views;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.PluginManage;
using PeltaLin.SystemModule;
using PeltaLin.SystemModule.Notification;
using PeltaLin.SystemModule.ViewModels;
using PeltaLin.SystemModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.MessageCenterModule
{
    public class ModuleMain : IModule
    {
        public const string ModuleName = "PeltaLin.MessageCenterModule";

        /// <summary>
        /// Kept as a field so the subscribed notice object stays referenced by the module after
        /// InitModuleConfig returns.
        /// </summary>
        PrintFailedNotice printFailedNotice;
        public bool Init()
        {
            // 通知服务
            InstanceFactory.Current.MapDelegate(() => NotificationServiceInitializer.Create(), null, true);

            // 资源管理类
            InstanceFactory.Current.MapDelegate(() => Properties.Resources.ResourceManager, ModuleName, true);

            // IWebPackRepository
            InstanceFactory.Current.MapDelegate<IWebPackRepository>(() => new WebPackRepository());
            // IMessageCenterService
            InstanceFactory.Current.MapDelegate<IMessageCenterService>(() => new MessageCenterService());
            // ServiceReminderViewModel
            InstanceFactory.Current.MapDelegate<IMessageComponent>(() => new ViewModels.ServiceReminderViewModel(), "PeltaLin.MessageCenterModule.ViewModels.ServiceReminderViewModel");
            // MessageComponentListView
            InstanceFactory.Current.MapDelegate<UIElement>(() => new MessageComponentListView(), "PeltaLin.MessageCenterModule.Views.MessageComponentListView");

            // Both handlers run on a background thread and only for their state: InitModuleConfig
            // on ApplicationInitialized, OnMainWindowLoaded on MainWindowLoaded.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.BackgroundThread, filter: eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);

            // 主窗口加载完成后执行业务通知
            new ApplicationEvent().AddEventHandler(OnMainWindowLoaded, ThreadOption.BackgroundThread, filter: eventItem => eventItem.ApplicationState == ApplicationState.MainWindowLoaded);

            // Returns true unconditionally; nothing above reports failure through the return
            // value.
            return true;
        }

        static IntPtr GetMainWindowHandle()
        {
            // The owner handle comes from the menu register manager and becomes the owner of
            // reminder web pages.
            return MenuRegisterManager.GetOwnerHandle();
        }

        private static void OnMainWindowLoaded(ApplicationEventArgs applicationEvent)
        {
            // Reading the messages runs on a separate task, off the thread that raised the event.
            Task.Factory.StartNew(() => {
                var repository = ObjectsContainer.GetObject<IServiceReminderService>();
                // A null list is treated as empty, and only messages flagged notify are kept; with
                // none left, nothing is shown or published.
                var list = (repository.GetMessageList() ?? new List<ServiceReminderMessage>()).Where(o => o.notify).ToList();
                
                // 推送服务提醒消息
                if (list.Any())
                {
                    // 发送通知
                    PeltalinApplication.BeginInvoke(() =>
                    {
                        // The service is resolved once inside the BeginInvoke delegate and used
                        // for every message in the batch.
                        var messageService = ObjectsContainer.GetObject<INotificationService>();
                        foreach (var item in list)
                        {
                            // Messages flagged notifyH5Window open as a web page owned by the main
                            // window instead of being published as a notification.
                            if (item.notifyH5Window)
                            {
                                MessageCenterController.OpenBrowser(item, GetMainWindowHandle());
                            }
                            else
                            {
                                // 发送通知
                                var msg = new Message()
                                {
                                    Id = Guid.NewGuid(),
                                    Type = "PeltaLinNotice",
                                    SubType = "ServiceReminder",
                                    Title = "通知".Localize(ModuleName),
                                    Body = item.notifyMessage,
                                    TtsText = item.notifyMessage,
                                    Priority = 10,
                                    BusinessKey = JsonHelper.ToJson(item),
                                    CreatedAt = DateTimeOffset.Now,
                                    DelayUntil = null
                                };
                                // Shows a popup and speaks notifyMessage, but shows no toast;
                                // BusinessKey above carries the whole reminder serialized as JSON.
                                var options = new PublishOptions()
                                {
                                    ShowPopup = true,
                                    ShowToast = false,
                                    PlayTts = true,
                                    NotificationViewStyleName = "Theme.NotificationView.Style1",
                                    NotificationIcon = "notify_f48"
                                };
                                // Each reminder gets its own new Guid, so two reminders with the
                                // same text still publish two notifications.
                                messageService.Publish(msg, options);
                            }

                        }
                    });
                    
                }
            });
        }

        void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            // The filter is mapped only if no INotificationFilter is registered yet, so an earlier
            // mapping wins over NotificationFilter.
            NotifyConfiguration.AddSubscriber(new MessageWindowNotifySubscriber());
            InstanceFactory.Current.MapDelegateIfNotExit<INotificationFilter>(() => new NotificationFilter());

            // Setting-load and module events are subscribed here, after initialization, rather
            // than in Init.
            new SystemSettingLoadEvent().AddEventHandler(SystemSettingRegister, PeltaLin.Core.ThreadOption.BackgroundThread);
            MessageCenterModuleEvent.Current.AddEventHandler(MessageCenterModuleEventHandler, PeltaLin.Core.ThreadOption.BackgroundThread);

            MenuRegisterManager.Create("消息中心".Localize(ModuleName), MenuIds.MessageCenter)
                .AddIndustryVersion(IndustryVersion.All)
                .DisplayInMainMenu()
                .DisplayInShortcut()
                .SetDataReport(DataReportKey.MessageCenter)
                .SetImage("\uE6EC", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_MessageCenter.png")
                .SetHotKey(HotKeyActionType.MessageCenter)
                .Popup(() => new MessageCenterListView())
                .SetActionCommand((o) => {
                    // The PrintError menu property picks the target: false opens the service
                    // reminder component, true opens print history filtered to failed jobs.
                    bool isPrintException = MenuRegisterManager.GetMenuProperty<bool>(MenuIds.MessageCenter, "PrintError");
                    // The leading space matches the id ShowMessageComponentView checks for the
                    // service reminder view.
                    string activatedMessageComponentId = " PeltaLin.Domain.Services.Implementations.ServiceReminder";
                    if (isPrintException)
                    {
                        activatedMessageComponentId = "PeltaLin.MessageCenterModule.PrintHistory";
                    }
                    // ActivatedPrintHistoryStatus is Fail only when print history is the target;
                    // otherwise it stays null and no filter is applied.
                    var args = new MessageCenterModuleEventArgs()
                    {
                        OwnerHandle = MenuRegisterManager.GetOwnerHandle(),
                        ActivatedMessageComponentId = activatedMessageComponentId,

                        ActivatedPrintHistoryStatus = activatedMessageComponentId
                            == "PeltaLin.MessageCenterModule.PrintHistory" ? POSExternalDeviceServiceFramework.Printer.PrintState.Fail : (POSExternalDeviceServiceFramework.Printer.PrintState?)null
                    };
                    // Calls the handler directly rather than raising the module event.
                    MessageCenterModuleEventHandler(args);
                })
                ;

            // Created after the menu is registered and held in the field.
            printFailedNotice = new PrintFailedNotice();
            printFailedNotice.Subscribe();
        }
        private void SystemSettingRegister(SystemSettingLoadEventArgs args)
        {
            // An empty Function means all settings are being loaded, so this page is added then as
            // well as when its own entry is requested.
            var processOk = string.IsNullOrEmpty(args.Function);
            if (args.Function == SystemSettingFunctionEntry.MessageCenterSetting || processOk)
            {
                args.SettingConfig.DefaultStylePage("通用设置".Localize(ModuleName), "通用设置")
                    .LoadGroups(page =>
                    {
                        page.DefaultStyleGroup("提示设置".Localize(ModuleName), "提示设置", true)
                        .LoadItems(group =>
                        {
                            // The switch writes NoticeSettings_IsMessageNoticeEnabled, the same
                            // key NotificationFilter checks, falling back to "1", before it shows
                            // any notice.
                            var messageNoticeSettingItem = group.AddSettingItem("系统通知".Localize(ModuleName), "系统通知")
                            .Switch(() => { return false; })
                            .DefaultResultBoolToIntHandler(SystemSettingKey.NoticeSettings_IsMessageNoticeEnabled, false, "1");

                            // The popup and voice settings page stays disabled unless the system
                            // notification switch is on.
                            group.AddNavigationItem("系统弹窗设置（弹窗/语音）", "通用设置")
                            .LoadGroups(o => o.AddGroup<NotificationSettings, MessageNoticeSettingViewModel>("系统弹窗设置（弹窗/语音）", new MessageNoticeSettingViewModel()))
                            .LoadChildren(o => o.NavigationButton("设置"))
                            .EnableBy(messageNoticeSettingItem);
                        });
                    });
            }
        }

        static void MessageCenterModuleEventHandler(MessageCenterModuleEventArgs args)
        {
            // A null argument is ignored.
            if (args == null)
                return;
            if (args.EventAction == MessageCenterModuleEventAction.ShowWebOrderNotificationSettingWindow)
            {
                // The settings window opens inside BeginInvoke, and args is cast to
                // IWindowOwnerService to supply its owner.
                PeltalinApplication.BeginInvoke(() =>
                {
                    var window = new WebOrderNotificationSettingWindow();
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    window.SizeToContent = SizeToContent.WidthAndHeight;
                    window.SetOwner((IWindowOwnerService)args);
                    window.ShowDialog();
                });
                // Returning here keeps this action from also opening the message center.
                return;
            }
            // A new view model is built for each request; a second request while the window is
            // open still returns at once, because the controller's guard is static.
            var messageCenterViewModel = new PeltaLin.MessageCenterModule.ViewModels.MessageCenterViewModel();
            messageCenterViewModel.Controller.ShowMessageCenterWindow(args.OwnerHandle, args?.ActivatedMessageComponentId, args.ActivatedPrintHistoryStatus);
        }
        public bool Reset()
        {
            // Only writes the type name to debug output; no module state is reset.
            System.Diagnostics.Debug.WriteLine($"{this.GetType().Name} Reset");
            return true;
        }
    }
}
