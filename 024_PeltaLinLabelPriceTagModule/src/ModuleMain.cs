/*
 * Registers the label price tag and discount code printing features with the host application.
 * Init maps the discount code task service into the global instance factory and subscribes
 * InitModuleConfig to the application event, so menu setup waits until the application reports it
 * has initialized. InitModuleConfig then subscribes to the module's own event and registers two
 * menu entries whose commands open modal dialogs. The label price tag dialog opens either from its
 * menu entry with no preset data, or when LabelPriceTagModuleEvent is published, in which case the
 * event's data is passed into the view.
 */
using System;
using PeltaLin.PluginManage;
using PeltaLin.Domain.Objects;
using PeltaLin.LabelPriceTagModule.Views;
using PeltaLin.UIKit;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Events;
using System.Windows;
using PeltaLin.Domain.Services;

namespace PeltaLin.LabelPriceTagModule
{
    public class ModuleMain : IModule
    {
        public const string ModuleName = "Peltalin.LabelPriceTagModule";

        /// <summary>
        /// Returns true after wiring up; the service mapping supplies a delegate that constructs a
        /// new DiscountCodeTaskServices rather than a ready-made instance.
        /// </summary>
        public bool Init()
        {
            // 绑定模块服务到全局服务容器
            PeltaLin.Core.InstanceFactory.Current.MapDelegate<PeltaLin.Domain.Services.IDiscountCodeTaskServices>(() => new PeltaLin.Domain.Services.Implementations.DiscountCodeTaskServices());
            
            // The filter lets only the ApplicationInitialized state through, so menus and the
            // module event handler are set up when the host is ready rather than during Init.
            new ApplicationEvent().AddEventHandler(InitModuleConfig, PeltaLin.Core.ThreadOption.PublisherThread, false, eventItem => eventItem.ApplicationState == ApplicationState.ApplicationInitialized);
            return true;
        }

        public bool Reset()
        {
            return true;
        }

        public void InitModuleConfig(ApplicationEventArgs applicationEvent)
        {
            LabelPriceTagModuleEvent.Current.AddEventHandler(NotifyLabelPriceTagEvent);

            #region 标价签打印设置
            // Shown in the main menu and in shortcuts for the ShopStandardProExceptFreeA industry
            // versions, with a hotkey and a click-count report key; its command runs
            // OnOpenNotifyLabelPriceTag.
            MenuRegisterManager.Create(LocalizeExtensions.Localize("标价签打印"), MenuIds.LabelPriceTag, MenuCategory.ProductManagement)
                .AddIndustryVersion(IndustryVersion.ShopStandardProExceptFreeA)
                .DisplayInMainMenu()
                .DisplayInShortcut()
                .SetDataReport(DataReportKey.RK_LABEL_PRICE_TAG_CLIEK_COUNT)
                .SetHotKey(HotKeyActionType.LabelPriceTag)
                .SetImage("\uE6E7", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_LabelPriceTag.png")
                .SetActionCommand(OnOpenNotifyLabelPriceTag);
            #endregion

            #region 折扣码打印设置
            // Only the two shopping mall versions get this entry, placed by sort value 204 in the
            // main menu, with no shortcut, hotkey or report key.
            MenuRegisterManager.Create(LocalizeExtensions.Localize("折扣码打印"), MenuIds.DiscountCodePrint, MenuCategory.ProductManagement)
                .AddIndustryVersions(IndustryVersion.ShoppingMall, IndustryVersion.ShoppingMallBeta)
                .DisplayInMainMenu()
                .SetSort(204)
                .SetImage("", "pack://application:,,,/PeltaLin.Resources;component/Images/Menu/MainIcons/m_DiscountCodePrint.png")
                .SetActionCommand(OnOpenDiscountCodePrint);
            #endregion
        }

        void OnOpenNotifyLabelPriceTag(object obj)
        {
            IDataReportServices dataReportService = PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService;
            // Counts one use per menu open under LabelPriceTag_Menu, the same key the event path
            // reports.
            dataReportService.ReportCounter(DataReportKey.LabelPriceTag_Menu, 1);

            // The menu path passes no preset data, unlike NotifyLabelPriceTagEvent, which forwards
            // the event's ObjData.
            var view = new LabelPriceTagView(null);
            view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            view.SizeToContent = SizeToContent.WidthAndHeight;
            view.SetOwner(MenuRegisterManager.GetOwnerHandle());
            view.ShowDialog();
        }
        
        void OnOpenDiscountCodePrint(object obj)
        {
            // No startup location or sizing is set here, so this view's own defaults apply.
            var view = new Views.DiscountCode.DiscountCodePrintView();
            view.SetOwner(MenuRegisterManager.GetOwnerHandle());
            view.ShowDialog();

        }

        void NotifyLabelPriceTagEvent(LabelPriceTagModuleArgs moduleArgs)
        {
            try
            {
                PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.LabelPriceTag_Menu, 1);

                var view = new LabelPriceTagView(moduleArgs?.ObjData);
                view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                view.SizeToContent = SizeToContent.WidthAndHeight;
                // Here the owner comes from the event arguments, whereas the menu path uses the
                // menu manager's owner handle.
                view.SetOwner(moduleArgs);
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                // Failures while reporting or opening the view are logged instead of rethrown.
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("标价签界面打开失败：") + ex.ToString());
            }
        }
    }
}
