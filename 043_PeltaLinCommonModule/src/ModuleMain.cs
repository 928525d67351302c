/*
 * Registers, once the application is initialized, two UI-thread handlers: one for grid column
 * settings and one for text input dialogs. The column handler turns the event's items into view
 * items, merges them with stored settings through Load, then either returns the stored values or
 * shows the settings window and, on confirmation, saves and returns the edits. The input handler
 * copies the request into a view model, picks the remark, scan-code or general page by ValidType,
 * shows it owned by the request, and writes the result and text back. Both handlers answer by
 * writing into the event args the caller passed.
 */
using PeltaLin.CommonModule.ViewModels;
using PeltaLin.CommonModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.CommonModule
{
    public class ModuleMain : IModule
    {
        public bool Init()
        {
            // The filter passes only the ApplicationInitialized state, so the module's handlers
            // are registered once the application has finished starting, not on earlier state
            // changes.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, ThreadOption.UserInterface, false,
                eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        public bool Reset()
        {
            return true;
        }

        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            // Both handlers are marshalled to the UI thread because each one creates and shows
            // windows.
            EditDomainModuleEvent.Current.AddEventHandler(NotifyTicketEvent, ThreadOption.UserInterface);

            CustomGridColumnSettingEvent.Current.AddEventHandler(ShowCustomGridColumnSetting, ThreadOption.UserInterface);
        }

        /// <summary>
        /// 显示自定义的栏位设置，如果args的ShowWindow为false，则不会弹窗，而是直接返回配置的值
        /// </summary>
        /// <param name="args"></param>
        private void ShowCustomGridColumnSetting(CustomGridColumnSettingEventArgs args)
        {
            //出参，销售App系统里的自定义栏位
            var settings = args.Settings.Select(item => new Views.CustomGridColumnSettingItem()
            {
                Name = item.Name,
                Caption = item.Caption,
                IsVisible = item.IsVisible,
                IsRequired = item.IsRequired,
            }).ToList();

            //从配置里读取已经配置过的栏位配置
            List<Views.CustomGridColumnSettingItem> householdMoveSetting = CustomGridColumnSettingWindow.Load(args.SettingKey, settings);

            //如果ShowWindow为false，则不会弹窗，而是直接返回配置的值
            if (!args.ShowWindow)
            {
                // Without a dialog the merged stored values go straight back; the caller's
                // Settings list is replaced by a new list, not edited in place.
                args.Settings = householdMoveSetting.Select(item => new Domain.Events.CustomGridColumnSettingItem()
                {
                    Name = item.Name,
                    Caption = item.Caption,
                    IsVisible = item.IsVisible,
                    IsRequired = item.IsRequired,
                }).ToList();
                return;
            }
            
            CustomGridColumnSettingWindow setting = new CustomGridColumnSettingWindow(householdMoveSetting);
            //设置弹窗的宿主和拥有者
            setting.SetOwner(args);
            // ShowDialog returns bool?, so cancel and close (false or null) leave args.Settings
            // and args.DialogResult as the caller set them.
            if (setting.ShowDialog() == true)
            {
                // Saved before being returned so the next Load for this key starts from these
                // edits.
                CustomGridColumnSettingWindow.Save(args.SettingKey, setting.Settings);
                args.Settings = setting.Settings.Select(item => new Domain.Events.CustomGridColumnSettingItem()
                {
                    Name = item.Name,
                    Caption = item.Caption,
                    IsVisible = item.IsVisible,
                    IsRequired = item.IsRequired,
                }).ToList();
                args.DialogResult = true;
            }
        }

        private void NotifyTicketEvent(EditDomainModuleArgs obj)
        {
            var param = new EditDomainViewModel();
            param.Title = obj.Title;
            param.IsAllowClose = obj.IsAllowClose;
            param.Prompts = obj.Prompts;
            param.TextMask = obj.TextMask;
            param.ValidatePwd = obj.ValidatePwd;
            param.ValidType = obj.ValidType;
            param.ConfirmText = obj.ConfirmText;
            // GetText goes in with the request and is read back from the view model after the
            // dialog, so the page's final text becomes the answer.
            param.GetText = obj.GetText;
            param.MaxLength = obj.MaxLength;

            //Remark
            if (obj.ValidType == EditDomainValidEnum.Remark)
            {
                INavigationWindowService windowService;
                PeltaLin.UIKit.Controls.NavigationWindowService.ShowDialogWindow(new RemarkPage(param),
                    (IWindowOwnerService)obj, out windowService);
                // Read after ShowDialogWindow returns, from the window the service reports as
                // current.
                obj.DialogResult = windowService.CurrentWindow.DialogResult;
                obj.GetText = param.GetText;
            }
            //ScanCode
            else if (obj.ValidType == EditDomainValidEnum.ScanCode)
            {
                INavigationWindowService windowService;
                PeltaLin.UIKit.Controls.NavigationWindowService.ShowDialogWindow(new ScanCodePage(param),
                    (IWindowOwnerService)obj, out windowService);
                obj.DialogResult = windowService.CurrentWindow.DialogResult;
                obj.GetText = param.GetText;
            }
            else
            {
                var page = new EditDomainPage(param);
                // A zero Width or Height keeps the page's own size for that side; for example
                // Width 600 and Height 0 changes only the width.
                if (obj != null && obj.Width != 0)
                {
                    page.Width = obj.Width;
                }
                if (obj != null && obj.Height != 0)
                {
                    page.Height = obj.Height;
                }
                INavigationWindowService windowService;
                PeltaLin.UIKit.Controls.NavigationWindowService.ShowDialogWindow(page, (IWindowOwnerService)obj, out windowService);
                obj.DialogResult = windowService.CurrentWindow.DialogResult;
                obj.GetText = param.GetText;
            }
        }
    }
}
